/*
 * Returns the localized text for a skin die under "description_of_skin". The key is cached on
 * first use, and the level is unused.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_skin : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.skin.ToString();

      return LocalizationManager.GetLocalizedString(_LocalizationId);
    }
  }
}
