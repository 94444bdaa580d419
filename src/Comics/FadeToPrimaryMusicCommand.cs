namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Crossfades to the screen's primary music (script: FadeToPrimaryMusic).
    /// </summary>
    public class FadeToPrimaryMusicCommand : ICommand
    {
        public void Execute(IComicPlayer player)
        {
            player.FadeToPrimaryMusic();
        }
    }
}
