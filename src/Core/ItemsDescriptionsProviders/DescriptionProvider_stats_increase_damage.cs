/*
 * Fills {0} of the damage stats text with GameManager's unscaled value for the level. The key
 * "description_of_" plus the enum name is cached after the first call.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_stats_increase_damage : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.stats_increase_damage.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId), GameManager.Instance.GetDamageStatsModifireValue(level));
    }
  }
}
