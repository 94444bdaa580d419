namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Shop good that raises the buyer's defense chance for some rounds.
  /// </summary>
  public class IncreaseDefenseChanceItem : ModifireItem<IncreaseDefenseChanceModifire>
  {
    public IncreaseDefenseChanceItem() : base(ItemType.add_increase_defense, "item_increase_defense_chance", false, level => new IncreaseDefenseChanceModifire(level))
    {
    }
  }
}
