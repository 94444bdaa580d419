namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Opponent's good that halves the player's defense chance; no shop name of its own.
  /// </summary>
  public class DecreaseDefenseItem : ModifireItem<DecreaseDefenseModifire>
  {
    public DecreaseDefenseItem() : base(ItemType.add_decrease_defense, null, true, level => new DecreaseDefenseModifire())
    {
    }
  }
}
