using System;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Screens;
using SimpleMessageSystem;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// A die sitting as the child of its slot: a slot of the bag or of the equipment panel, or a
    /// fusion slot. A tap sends EquipmentItemSelected with the die. A drag carries it to another
    /// slot, swapping it with the die already there; the player's bag and equipment follow.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class DraggableItem : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public EquipmentItem Item { get; set; }

        public void OnPointerClick(PointerEventData eventData)
        {
            SMS.SendMessage(new SingleObjectMessage(MessageType.EquipmentItemSelected, Item));
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // The die lets the pointer through while it follows it, so the drop finds what lies
            // beneath.
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            transform.position += (Vector3)eventData.delta;
        }

        /// <summary>
        /// Dropped anywhere but on another slot, the die goes back to its own.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            Transform origin = transform.parent;
            Transform slot = FindSlot(eventData.pointerCurrentRaycast.gameObject);
            if (slot == null || slot == origin)
            {
                transform.localPosition = Vector3.zero;
                return;
            }

            DraggableItem other = slot.GetComponentInChildren<DraggableItem>();
            MoveTo(slot);
            if (other)
            {
                other.MoveTo(origin);
            }
            SMS.SendMessage(MessageType.EquipmentItemsChanged);
        }

        /// <summary>
        /// Puts the die in the slot, taking it out of the player's bag or equipment entry of its
        /// old slot and into that of the new one (a fusion slot has none).
        /// </summary>
        public void MoveTo(Transform slot)
        {
            SetPlayerItem(transform.parent, null);
            transform.SetParent(slot, false);
            transform.localPosition = Vector3.zero;
            SetPlayerItem(slot, Item);
        }

        /// <summary>
        /// Destroys the die and its view, as when fused into another.
        /// </summary>
        public void DestroyItem()
        {
            SetPlayerItem(transform.parent, null);
            Destroy(gameObject);
        }

        private void SetPlayerItem(Transform slot, EquipmentItem item)
        {
            EquipmentSlots slots;
            int index = GetSlotIndex(slot, out slots);
            // Clearing spares an entry that holds another die already, as after a swap.
            if (index >= 0 && (item != null || slots.Items[index] == Item))
            {
                slots.Items[index] = item;
            }
        }

        /// <summary>
        /// The index of the slot in the bag or equipment panel it belongs to, or -1.
        /// </summary>
        private static int GetSlotIndex(Transform slot, out EquipmentSlots slots)
        {
            slots = slot ? slot.GetComponentInParent<EquipmentSlots>() : null;
            return slots ? Array.IndexOf(slots.Slots, slot) : -1;
        }

        /// <summary>
        /// The slot the target is, or lies in (as a die or a die's model): a slot of a bag or an
        /// equipment panel, or a fusion slot of the dice fusion screen; null for anything else.
        /// </summary>
        private static Transform FindSlot(GameObject target)
        {
            DiceFusionScreen fusionScreen = FindObjectOfType<DiceFusionScreen>();
            for (Transform t = target ? target.transform : null; t != null; t = t.parent)
            {
                EquipmentSlots slots;
                if (GetSlotIndex(t, out slots) >= 0
                    || (fusionScreen && (t.gameObject == fusionScreen.FusionSlotFirst || t.gameObject == fusionScreen.FusionSlotSecond)))
                {
                    return t;
                }
            }
            return null;
        }
    }
}
