namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Adds the value of its level (a fraction) to the defense chance.
  /// </summary>
  public class IncreaseDefenseChanceModifire : Modifire
  {
    private float _value;


    public IncreaseDefenseChanceModifire(ItemLevel level) : base(ItemType.add_increase_defense, GameManager.Instance.GetIncreaseDefenseChanceModifireDuration(level))
    {
      _value = GameManager.Instance.GetIncreaseDefenseChanceModifireValue(level);
    }


    public override void ApplyOnStatistics(CharacterStatistics statistics)
    {
      statistics.DefenseChance += _value;
    }
  }
}
