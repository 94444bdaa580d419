using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// The player's equipment slots: the dice the player fights with.
    /// </summary>
    public class EquipmentEquiped : EquipmentSlots
    {
        public override EquipmentItem[] Items
        {
            get
            {
                return GameManager.Instance.GetPlayer().Equipment;
            }
        }
    }
}
