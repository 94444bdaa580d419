namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Ends the comic and leaves the screen (script: End).
    /// </summary>
    public class EndCommand : ICommand
    {
        public void Execute(IComicPlayer player)
        {
            player.End();
        }
    }
}
