/*
 * Pops up a panel with an equipment item's level and description whenever an EquipmentItemSelected
 * message carries that item. Clicking the panel hides it while it is visible. The listener is
 * registered in InitializeOnAwake and removed in OnDestroy. Messages that are not single-object
 * messages, or whose value is not an EquipmentItem, are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    public class DiceInfo : AnimableVisualElement, IPointerClickHandler
    {
        private uint _listnerId;
        public Text LevelLabel;
        public Text DescriptionLabel;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both labels are filled before the base Show runs, so the panel appears with current
        /// text.
        /// </summary>
        public void Show(Core.EquipmentItem item, System.Action callback = null)
        {
            LevelLabel.text = item.GetItemLevelString();
            DescriptionLabel.text = item.GetItemDescriptionString();
            Show(callback);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks that arrive during a show or hide transition are ignored.
            if (State == TransitionState.Visible)
            {
                Hide();
            }
        }

        protected override void InitializeOnAwake()
        {
            base.InitializeOnAwake();
            _listnerId = SimpleMessageSystem.SMS.AddListner(
                (m) =>
                {
                    var message = m as SimpleMessageSystem.SingleObjectMessage;
                    if (message != null)
                    {
                        var item = message.GetValueAs<Core.EquipmentItem>();
                        if (item != null)
                        {
                            Show(item);
                        }
                    }
                }, SimpleMessageSystem.MessageType.EquipmentItemSelected);
        }

        public void OnDestroy()
        {
            SimpleMessageSystem.SMS.RemoveListner(_listnerId);
        }
    }
}
