namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// Shows the credits; the comic ends after them (script: ShowCredits).
    /// </summary>
    public class ShowCreditsCommand : ICommand
    {
        public void Execute(IComicPlayer player)
        {
            player.ShowCredits();
        }
    }
}
