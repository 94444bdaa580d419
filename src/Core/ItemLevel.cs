namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The level of a die. None (-1) marks a die without a level (a skin) or an item type that is not
  /// owned; Lv1..Lv6 are 0..5, so the value indexes the per-level balance arrays.
  /// </summary>
  public enum ItemLevel : sbyte
  {
    None = -1,
    Lv1 = 0,
    Lv2 = 1,
    Lv3 = 2,
    Lv4 = 3,
    Lv5 = 4,
    Lv6 = 5
  }
}
