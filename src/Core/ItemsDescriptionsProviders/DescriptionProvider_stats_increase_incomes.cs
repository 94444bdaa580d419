/*
 * Formats the incomes stats text with the level's value times 100 as {0}, so 0.15 shows as 15. The
 * lookup key is cached after it is first built.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_stats_increase_incomes : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.stats_increase_incomes.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId), GameManager.Instance.GetIncomeStatsModifireValue(level) * 100f);
    }
  }
}
