/*
 * Formats the attack-time stats text with GameManager's value for the level as {0}, unscaled. The
 * key "description_of_" plus the enum name is cached on the first call.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_stats_increase_attack_time : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.stats_increase_attack_time.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId), GameManager.Instance.GetAttackTimeStatsModifireValue(level));
    }
  }
}
