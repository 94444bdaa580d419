namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// One opponent of the balance data; every battle has its own.
  /// </summary>
  public class OpponentData
  {
    /// <summary>
    /// The key of the opponent in BalanceData.Opponents, e.g. "00_0_01" (episode, level, battle).
    /// </summary>
    public string Id;
    /// <summary>
    /// Resources path of the opponent's prefab, which also tells which opponent it is, e.g.
    /// "Opponents/StandardOpponent" or "Opponents/FatGuy".
    /// </summary>
    public string Prefab;
    public float JudgmentClockHandSpeed;
    /// <summary>
    /// Final values, used in the battle as they are.
    /// </summary>
    public CharacterStatistics Statistics;
    public EquipmentItem[] Equipment = new EquipmentItem[0];
  }
}
