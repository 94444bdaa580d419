/*
 * Names the messages of SimpleMessageSystem, each a change in cash, diamonds, equipment items,
 * modifiers, lives or potion, shield and special-attack counts.
 */
namespace SimpleMessageSystem
{
    public enum MessageType
    {
        CashChanged,
        DiamondsNumberChanged,
        EquipmentItemSelected,
        EquipmentItemsChanged,
        EquipmentItemsReorganized,
        ModifiresListChanged,
        NotifyOnModifire,
        OpponentLifesNumberChanged,
        PlayerLifesNumberChanged,
        PotionsNumberChanged,
        ShieldsNumberChanged,
        SpecialAttacksNumberChanged,
    }
}
