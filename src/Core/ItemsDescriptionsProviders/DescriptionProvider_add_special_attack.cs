/*
 * Returns the special-attack text, whose {0} is filled with GameManager's damage for the level.
 * The lookup key is cached after its first construction.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_add_special_attack : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.add_special_attack.ToString();

      return string.Format(LocalizationManager.GetLocalizedString(_LocalizationId), GameManager.Instance.GetSpecialAttackDamage(level));
    }
  }
}
