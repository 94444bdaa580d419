/*
 * Looks up the enable_poisoning description from "description_of_" plus the enum name. The key is
 * built once and cached, and the level is ignored.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_enable_poisoning : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.enable_poisoning.ToString();

      return LocalizationManager.GetLocalizedString(_LocalizationId);
    }
  }
}
