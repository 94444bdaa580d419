namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// Names of the music tracks that SoundManager.PlayMusic knows.
    /// </summary>
    public static class MusicClips
    {
        public const string INTRO = "intro";
    }
}
