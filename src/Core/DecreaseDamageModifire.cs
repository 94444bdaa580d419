namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Put on the other side: its hits do less damage. The strength does not depend on the level.
  /// </summary>
  public class DecreaseDamageModifire : Modifire
  {
    private const float DAMAGE_FACTOR = 0.7f;


    public DecreaseDamageModifire() : base(ItemType.add_decrease_damage, DEFAULT_DURATION)
    {
    }


    public override void ApplyOnStatistics(CharacterStatistics statistics)
    {
      statistics.Damage *= DAMAGE_FACTOR;
    }
  }
}
