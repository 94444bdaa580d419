namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The result of a battle and its reward, shown by the battle summary screen.
  /// </summary>
  public class BattleSummaryScreenContext
  {
    public Battle Battle;
    public BattleStatus Status;
    public int Cash;
    /// <summary>
    /// Set once the reward video has multiplied the cash.
    /// </summary>
    public bool CashMultiplied;
    public long Experience;
  }
}
