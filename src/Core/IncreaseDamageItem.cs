namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Shop good that raises the buyer's damage for some rounds.
  /// </summary>
  public class IncreaseDamageItem : ModifireItem<IncreaseDamageModifire>
  {
    public IncreaseDamageItem() : base(ItemType.add_increase_damage, "item_increase_damage", false, level => new IncreaseDamageModifire(level))
    {
    }
  }
}
