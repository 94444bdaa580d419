namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Balance data of a battle shop good.
  /// </summary>
  public class ShopItemData
  {
    /// <summary>
    /// How many of the good a character may hold, per level of its die (index (sbyte)ItemLevel).
    /// </summary>
    public int[] Limits;
  }
}
