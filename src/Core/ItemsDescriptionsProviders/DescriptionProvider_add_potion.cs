/*
 * Returns the potion text, whose {0} is filled with GameManager's healing amount for the given
 * level. The key "description_of_" plus the enum name is cached once.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_add_potion : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.add_potion.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId), GameManager.Instance.GetPotionHealingAmount(level));
    }
  }
}
