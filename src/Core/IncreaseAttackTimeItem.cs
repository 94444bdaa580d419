namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Shop good that lengthens the buyer's attack time for some rounds.
  /// </summary>
  public class IncreaseAttackTimeItem : ModifireItem<IncreaseAttackTimeModifire>
  {
    public IncreaseAttackTimeItem() : base(ItemType.add_increase_attack_time, "item_increase_attack_time", false, level => new IncreaseAttackTimeModifire(level))
    {
    }
  }
}
