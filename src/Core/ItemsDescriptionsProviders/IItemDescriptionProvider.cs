namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  /// <summary>
  /// Gives the localized description of one item type at a level.
  /// </summary>
  public interface IItemDescriptionProvider
  {
    string GetDescription(ItemLevel level);
  }
}
