namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Shows the comic's next frame (script: ShowNextFrame).
    /// </summary>
    public class ShowNextFrameCommand : ICommand
    {
        public void Execute(IComicPlayer player)
        {
            player.ShowNextFrame();
        }
    }
}
