namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The fighting values of a character. Chances are fractions (0.1 is 10%), times are in seconds.
  /// </summary>
  public class CharacterStatistics
  {
    /// <summary>
    /// The maximum life.
    /// </summary>
    public float Life;
    public float Damage;
    public float CriticalDamageChance;
    public float DefenseChance;
    public float AttackTime;
    public float AttackMinDelay;
    public float AttackMaxDelay;
    public float Attitude;
    public float ChanceToGetDiamond;
    public float PotionDelay;
    public float PotionHealingAmount;
    public float ShieldDuration;
    public float SpecialAttackDamage;
    /// <summary>
    /// The chance of bonus cash on each damaging hit.
    /// </summary>
    public float Income;

    public CharacterStatistics Clone()
    {
      return (CharacterStatistics)MemberwiseClone();
    }
  }
}
