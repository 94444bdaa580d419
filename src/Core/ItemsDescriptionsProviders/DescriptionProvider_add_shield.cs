/*
 * Returns the shield text, whose {0} is filled with GameManager's shield duration for the level.
 * The key "description_of_" plus the enum name is built once and cached.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_add_shield : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.add_shield.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId), GameManager.Instance.GetShieldDuration(level));
    }
  }
}
