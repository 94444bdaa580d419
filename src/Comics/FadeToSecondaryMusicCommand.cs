namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Crossfades to the screen's secondary music (script: FadeToSecondaryMusic). As a script's
    /// first command it makes the comic start with the secondary music.
    /// </summary>
    public class FadeToSecondaryMusicCommand : ICommand
    {
        public void Execute(IComicPlayer player)
        {
            player.FadeToSecondaryMusic();
        }
    }
}
