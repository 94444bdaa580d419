using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// A carousel of the CaruselItem children of its object (the shop's boxes, the player's dice
    /// boxes, the episodes), laid side by side SlotWidth apart.
    /// </summary>
    public class ItemsCarusel : BaseCarusel<CaruselItem, CaruselItem>
    {
        /// <summary>
        /// Takes the items placed in the scene, as the shop's boxes; screens that add their items
        /// later call InitializeItems again.
        /// </summary>
        protected override void InitializeOnAwake()
        {
            InitializeItems();
        }

        /// <summary>
        /// The children, in their order, become the slots, and the first one is selected.
        /// </summary>
        public override void InitializeItems()
        {
            _itemsSlots.Clear();
            foreach (Transform child in transform)
            {
                CaruselItem item = child.GetComponent<CaruselItem>();
                item.Item = item;
                _itemsSlots.Add(item);
            }
            SelectItem(0f);
        }

        public void LateUpdate()
        {
            for (int i = 0; i < _itemsSlots.Count; i++)
            {
                _itemsSlots[i].transform.localPosition = new Vector3(_itemsSlots[i].Position * SlotWidth, 0f, 0f);
            }
        }
    }
}
