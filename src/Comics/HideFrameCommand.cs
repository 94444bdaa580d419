namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Hides the open balloon (script: HideFrame).
    /// </summary>
    public class HideFrameCommand : ICommand
    {
        public void Execute(IComicPlayer player)
        {
            player.HideFrame();
        }
    }
}
