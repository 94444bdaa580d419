/*
 * Gives the add_clock_hand_speed_modifire description from the key "description_of_" plus the enum
 * name. The key is cached after the first call, and the level has no effect.
 */
namespace RallaLia.DiceBreaker.Core.ItemsDescriptionsProviders
{
  public class DescriptionProvider_add_clock_hand_speed_modifire : IItemDescriptionProvider
  {
    private static string _LocalizationId = null;


    public string GetDescription(ItemLevel level)
    {
      if (_LocalizationId == null) _LocalizationId = "description_of_" + ItemType.add_clock_hand_speed_modifire.ToString();

      return LocalizationManager.GetLocalizedString(_LocalizationId);
    }
  }
}
