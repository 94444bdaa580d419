/*
 * Fills {0} of the defense-chance stats text with the level's value times 100, so 0.2 shows as 20.
 * The key is constructed lazily and kept.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_stats_increase_defense_chance : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.stats_increase_defense_chance.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId), GameManager.Instance.GetDefenseChanceStatsModifireValue(level) * 100f);
    }
  }
}
