/*
 * Returns the localized text for a blank die under "description_of_blank". The key is cached, and
 * the level is ignored.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_blank : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.blank.ToString();

      return LocalizationManager.GetLocalizedString(_LocalizationId);
    }
  }
}
