namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Adds the value of its level (seconds) to the attack time.
  /// </summary>
  public class IncreaseAttackTimeModifire : Modifire
  {
    private float _value;


    public IncreaseAttackTimeModifire(ItemLevel level) : base(ItemType.add_increase_attack_time, GameManager.Instance.GetIncreaseAttackTimeModifireDuration(level))
    {
      _value = GameManager.Instance.GetIncreaseAttackTimeModifireValue(level);
    }


    public override void ApplyOnStatistics(CharacterStatistics statistics)
    {
      statistics.AttackTime += _value;
    }
  }
}
