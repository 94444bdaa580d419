/*
 * Fills {0} of the initiative stats text with the level's value times 100, so 0.3 shows as 30. The
 * key is built on first use and reused afterwards.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_stats_increase_initiative : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.stats_increase_initiative.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId), GameManager.Instance.GetIncreaseInitiativeModifireValue(level) * 100f);
    }
  }
}
