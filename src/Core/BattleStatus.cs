namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Stored in the save as a number, so the order must not change.
  /// </summary>
  public enum BattleStatus
  {
    None,
    Done,
    Fail
  }
}
