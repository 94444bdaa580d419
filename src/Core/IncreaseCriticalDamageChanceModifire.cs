namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Adds the value of its level (a fraction) to the critical damage chance.
  /// </summary>
  public class IncreaseCriticalDamageChanceModifire : Modifire
  {
    private float _value;


    public IncreaseCriticalDamageChanceModifire(ItemLevel level) : base(ItemType.add_increase_critical_damage_chance, GameManager.Instance.GetIncreaseCriticalDamageChanceModifireDuration(level))
    {
      _value = GameManager.Instance.GetIncreaseCriticalDamageChanceModifireValue(level);
    }


    public override void ApplyOnStatistics(CharacterStatistics statistics)
    {
      statistics.CriticalDamageChance += _value;
    }
  }
}
