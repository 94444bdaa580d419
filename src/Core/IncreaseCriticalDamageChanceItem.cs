namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Shop good that raises the buyer's critical damage chance for some rounds.
  /// </summary>
  public class IncreaseCriticalDamageChanceItem : ModifireItem<IncreaseCriticalDamageChanceModifire>
  {
    public IncreaseCriticalDamageChanceItem() : base(ItemType.add_increase_critical_damage_chance, "item_increase_critical_damage_chance", false, level => new IncreaseCriticalDamageChanceModifire(level))
    {
    }
  }
}
