namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Put on the other side: its defense chance is halved. The strength does not depend on the
  /// level.
  /// </summary>
  public class DecreaseDefenseModifire : Modifire
  {
    private const float DEFENSE_FACTOR = 0.5f;


    public DecreaseDefenseModifire() : base(ItemType.add_decrease_defense, DEFAULT_DURATION)
    {
    }


    public override void ApplyOnStatistics(CharacterStatistics statistics)
    {
      statistics.DefenseChance *= DEFENSE_FACTOR;
    }
  }
}
