namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Shakes the frame up to an intensity and back to rest (script: Shake 0.5).
    /// </summary>
    public class ShakeCommand : ICommand
    {
        public float Value;

        public ShakeCommand(float value)
        {
            Value = value;
        }

        public void Execute(IComicPlayer player)
        {
            player.ShakeAndProcessNextCommand(Value);
        }
    }
}
