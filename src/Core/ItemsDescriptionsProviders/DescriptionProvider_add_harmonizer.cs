/*
 * Builds the harmonizer text from a format whose {0} is the duration for the level. A duration
 * above 1 reads the plural key ending in "_s", for example duration 2, so both keys must exist.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_add_harmonizer : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.add_harmonizer.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId +
        (GameManager.Instance.GetHarmonizerModifireDuration(level) > 1 ? "_s" : string.Empty)),
        GameManager.Instance.GetHarmonizerModifireDuration(level)
        );
    }
  }
}
