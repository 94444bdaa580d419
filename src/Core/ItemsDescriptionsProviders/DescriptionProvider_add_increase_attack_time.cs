/*
 * Formats the attack-time text with the level's value as {0} and its duration as {1}. A duration
 * above 1 switches to the "_s" key, so duration 3 reads the plural text and duration 1 the
 * singular.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_add_increase_attack_time : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.add_increase_attack_time.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId +
        (GameManager.Instance.GetIncreaseAttackTimeModifireDuration(level) > 1 ? "_s" : string.Empty)),
        GameManager.Instance.GetIncreaseAttackTimeModifireValue(level),
        GameManager.Instance.GetIncreaseAttackTimeModifireDuration(level)
        );
    }
  }
}
