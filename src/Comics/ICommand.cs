namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// One step of a comic script; it tells the player what to do and the player moves on to the
    /// next command when that is done.
    /// </summary>
    public interface ICommand
    {
        void Execute(IComicPlayer player);
    }
}
