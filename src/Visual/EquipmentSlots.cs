using RallaLia.DiceBreaker.Core;
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// Base of the bag and the equipment panel: slot Transforms showing one of the player's item
    /// arrays, the die of Items[i] as a DraggableItem child of Slots[i].
    /// </summary>
    public abstract class EquipmentSlots : MonoBehaviour
    {
        public Transform[] Slots;
        /// <summary>
        /// The view of a die: a DraggableItem, which gets the die's model as a child.
        /// </summary>
        public GameObject DraggableItemPrefab;

        /// <summary>
        /// The player's items shown here, one per slot; null is an empty slot.
        /// </summary>
        public abstract EquipmentItem[] Items { get; }

        public void InitializeItems()
        {
            for (int i = 0; i < Slots.Length; i++)
            {
                if (Items[i] != null)
                {
                    CreateItem(i);
                }
            }
        }

        protected void CreateItem(int index)
        {
            EquipmentItem item = Items[index];
            DraggableItem draggableItem = Instantiate(DraggableItemPrefab).GetComponent<DraggableItem>();
            draggableItem.Item = item;
            draggableItem.transform.SetParent(Slots[index], false);
            GameObject model = Instantiate(GameManager.Instance.GetItemModel(item));
            model.transform.SetParent(draggableItem.transform, false);
        }
    }
}
