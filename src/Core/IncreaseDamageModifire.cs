namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Adds the value of its level to the damage of every hit.
  /// </summary>
  public class IncreaseDamageModifire : Modifire
  {
    private float _value;


    public IncreaseDamageModifire(ItemLevel level) : base(ItemType.add_increase_damage, GameManager.Instance.GetIncreaseDamageModifireDuration(level))
    {
      _value = GameManager.Instance.GetIncreaseDamageModifireValue(level);
    }


    public override void ApplyOnStatistics(CharacterStatistics statistics)
    {
      statistics.Damage += _value;
    }
  }
}
