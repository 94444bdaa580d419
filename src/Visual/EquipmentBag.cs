using System;
using RallaLia.DiceBreaker.Core;
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// The player's bag.
    /// </summary>
    public class EquipmentBag : EquipmentSlots
    {
        public override EquipmentItem[] Items
        {
            get
            {
                return GameManager.Instance.GetPlayer().Bag;
            }
        }

        /// <summary>
        /// Puts the item in the player's bag at an empty slot and shows it there.
        /// </summary>
        public EquipmentItem this[int index]
        {
            set
            {
                Items[index] = value;
                CreateItem(index);
            }
        }

        /// <summary>
        /// -1 when the bag is full.
        /// </summary>
        public int GetFirstEmptySlotIndex()
        {
            return Array.IndexOf(Items, null);
        }

        /// <summary>
        /// null when the bag is full.
        /// </summary>
        public Transform GetFirstEmptySlot()
        {
            int index = GetFirstEmptySlotIndex();
            return index >= 0 ? Slots[index] : null;
        }
    }
}
