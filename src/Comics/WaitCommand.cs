namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Waits for a tap before the next command (script: Wait).
    /// </summary>
    public class WaitCommand : ICommand
    {
        public void Execute(IComicPlayer player)
        {
            player.Wait();
        }
    }
}
