namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Fades the frame's shaking out (script: StopShake).
    /// </summary>
    public class StopShakeCommand : ICommand
    {
        public void Execute(IComicPlayer player)
        {
            player.StopShakeAndProcessNextCommand();
        }
    }
}
