using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// A row of item slots that turns to bring the selected slot to its centre. A tap on a slot
    /// selects it; a drag turns the row with the pointer, with nothing selected until it ends on
    /// the nearest slot.
    /// </summary>
    public abstract class BaseCarusel<TItem, TSlot> : VisualElement, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
        where TSlot : BaseCaruselItemSlot<TItem>
    {
        /// <summary>
        /// Screen pixels a drag covers to turn the carousel by one slot.
        /// </summary>
        public float SlotWidth = 300f;
        /// <summary>
        /// Slots per second the carousel turns by on its way to the selected slot.
        /// </summary>
        public float TurnSpeed = 5f;
        public Action OnItemSelected;
        public Action OnItemDeselected;

        protected List<TSlot> _itemsSlots = new List<TSlot>();
        /// <summary>
        /// The slot index at the centre, fractional while the carousel turns.
        /// </summary>
        private float _centre;
        private int _selectedIndex = -1;

        /// <summary>
        /// Index into the current slots; -1 while nothing is selected (no slots, or a drag going
        /// on). Setting it selects that slot.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                SelectItem(value);
            }
        }

        public TItem SelectedItem
        {
            get
            {
                return _selectedIndex >= 0 ? _itemsSlots[_selectedIndex].Item : default(TItem);
            }
        }

        public abstract void InitializeItems();

        /// <summary>
        /// Selects the slot nearest to the position (counted in slots, clamped to the slots there
        /// are) and raises OnItemSelected; with no slots, deselects.
        /// </summary>
        public void SelectItem(float position)
        {
            if (_itemsSlots.Count == 0)
            {
                Deselect();
                return;
            }

            _selectedIndex = Mathf.Clamp(Mathf.RoundToInt(position), 0, _itemsSlots.Count - 1);
            if (OnItemSelected != null)
            {
                OnItemSelected();
            }
        }

        private void Deselect()
        {
            _selectedIndex = -1;
            if (OnItemDeselected != null)
            {
                OnItemDeselected();
            }
        }

        public void Update()
        {
            if (_selectedIndex >= 0)
            {
                _centre = Mathf.MoveTowards(_centre, _selectedIndex, TurnSpeed * Time.deltaTime);
            }

            for (int i = 0; i < _itemsSlots.Count; i++)
            {
                _itemsSlots[i].Position = i - _centre;
            }
        }

        /// <summary>
        /// A tap reaches the carousel from the slot under the pointer, or from anything in it.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            GameObject target = eventData.pointerCurrentRaycast.gameObject;
            for (int i = 0; i < _itemsSlots.Count; i++)
            {
                if (target && target.transform.IsChildOf(_itemsSlots[i].transform))
                {
                    SelectItem(i);
                    return;
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Deselect();
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Dragging to the left brings the following slots to the centre.
            _centre = Mathf.Clamp(_centre - eventData.delta.x / SlotWidth, 0f, _itemsSlots.Count - 1);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            SelectItem(_centre);
        }
    }
}
