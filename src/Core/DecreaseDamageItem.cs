namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Opponent's good that lowers the player's damage; no shop name of its own.
  /// </summary>
  public class DecreaseDamageItem : ModifireItem<DecreaseDamageModifire>
  {
    public DecreaseDamageItem() : base(ItemType.add_decrease_damage, null, true, level => new DecreaseDamageModifire())
    {
    }
  }
}
