/*
 * Keeps a text label showing the player's cash. It listens for CashChanged messages from Awake
 * until OnDestroy, and Start fills the label once so it is right before any change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    public class CashCounter : MonoBehaviour
    {
        private uint _listnerId;

        public Text cashLabel;

        public void Awake()
        {
            _listnerId = SimpleMessageSystem.SMS.AddListner(UpdateCash, SimpleMessageSystem.MessageType.CashChanged);
        }

        public void Start()
        {
            UpdateCash();
        }

        public void OnDestroy()
        {
            SimpleMessageSystem.SMS.RemoveListner(_listnerId);
        }

        /// <summary>
        /// The message argument is optional and ignored, so Start can call this directly.
        /// </summary>
        public void UpdateCash(SimpleMessageSystem.Message m = null)
        {
            cashLabel.text = Singleton<GameManager>.Instance.GetPlayer().Cash.ToString();
        }
    }
}
