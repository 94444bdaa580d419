namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The context of the battle selection screen: the episode whose battles are shown.
  /// </summary>
  public class BattleSelectionScreenContext
  {
    public Episode Episode;

    public BattleSelectionScreenContext(Episode episode)
    {
      Episode = episode;
    }
  }
}
