namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Starts shaking the frame at an intensity until a StopShake (script: StartShake 0.5).
    /// </summary>
    public class StartShakeCommand : ICommand
    {
        public float Value;

        public StartShakeCommand(float value)
        {
            Value = value;
        }

        public void Execute(IComicPlayer player)
        {
            player.StartShakeAndProcessNextCommand(Value);
        }
    }
}
