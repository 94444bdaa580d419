namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_add_increase_defense : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.add_increase_defense.ToString();

      // The value is a fraction shown as a percent: 0.25 becomes 25. A duration above 1 picks the
      // "_s" key. {0} is the value and {1} is the duration, so the text must use both.
      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId +
        (GameManager.Instance.GetIncreaseDefenseChanceModifireDuration(level) > 1 ? "_s" : string.Empty)),
        GameManager.Instance.GetIncreaseDefenseChanceModifireValue(level) * 100f,
        GameManager.Instance.GetIncreaseDefenseChanceModifireDuration(level)
        );
    }
  }
}
