/*
 * Formats the critical-chance stats text with the level's value times 100 as {0}, so 0.05 shows as
 * 5. The lookup key is built once and then reused.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_stats_increase_critical_damage_chance : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.stats_increase_critical_damage_chance.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId), GameManager.Instance.GetCriticalDamageChanceStatsModifireValue(level) * 100f);
    }
  }
}
