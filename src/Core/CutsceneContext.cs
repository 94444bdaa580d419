namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The context of the comic screen: a comic before a battle, after a battle, or by its id.
  /// </summary>
  public class CutsceneContext
  {
    public BattleContext ContinueWidthBattleContext;
    public BattleSummaryScreenContext ContinueWithBattleSummaryContext;
    public string CutsceneId;
  }
}
