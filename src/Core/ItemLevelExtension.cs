/*
 * Raises an item level one step from Lv1 through Lv5. Lv6, None and any other value come back
 * unchanged, so merging caps at Lv6.
 */
namespace RallaLia.DiceBreaker.Core {
  public static class ItemLevelExtension {
    public static ItemLevel Increase(this ItemLevel level) {
      switch (level) {
        case ItemLevel.Lv1:
          return ItemLevel.Lv2;
        case ItemLevel.Lv2:
          return ItemLevel.Lv3;
        case ItemLevel.Lv3:
          return ItemLevel.Lv4;
        case ItemLevel.Lv4:
          return ItemLevel.Lv5;
        case ItemLevel.Lv5:
          return ItemLevel.Lv6;
        default:
          return level;
      }
    }
  }
}
