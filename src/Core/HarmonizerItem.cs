namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Shop good that puts a harmonizer on the buyer: no poison for some rounds, but no potion, shield
  /// or special attack either.
  /// </summary>
  public class HarmonizerItem : ModifireItem<HarmonizerModifire>
  {
    public HarmonizerItem() : base(ItemType.add_harmonizer, "item_harmonizer", false, level => new HarmonizerModifire(level))
    {
    }
  }
}
