/*
 * Returns the add_decrease_hit_sections text from the key "description_of_" plus the enum name.
 * The key is cached lazily, and the level is not used.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_add_decrease_hit_sections : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.add_decrease_hit_sections.ToString();

      return LocalizationManager.GetLocalizedString(_LocalizationId);
    }
  }
}
