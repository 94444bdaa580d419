namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The value indexes BalanceData.Episodes and the per-difficulty balance arrays.
  /// </summary>
  public enum DificultyLevel
  {
    Easy,
    Normal,
    Hard
  }
}
