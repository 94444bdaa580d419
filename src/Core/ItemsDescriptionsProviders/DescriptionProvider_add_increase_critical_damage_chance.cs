/*
 * Fills the critical-chance text with the level's value times 100 as {0}, so 0.1 shows as 10, and
 * the duration as {1}. A duration above 1 appends "_s" to the key, selecting the plural wording.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_add_increase_critical_damage_chance : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.add_increase_critical_damage_chance.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId +
        (GameManager.Instance.GetIncreaseCriticalDamageChanceModifireDuration(level) > 1 ? "_s" : string.Empty)),
        GameManager.Instance.GetIncreaseCriticalDamageChanceModifireValue(level) * 100f,
        GameManager.Instance.GetIncreaseCriticalDamageChanceModifireDuration(level)
        );
    }
  }
}
