using System;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// A speech balloon: the speaker's name and a message typed out letter by letter.
    /// </summary>
    public class Balloon : Visual.AnimableVisualElement
    {
        public Text NameText;
        public Text MessageText;

        public float CharactersPerSecond = 30;

        private string _message;
        private float _typingTime;
        private Action _callback;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The texts are cleared so the balloon does not pop up with the previous line.
        /// </summary>
        public override void Show(Action callback = null)
        {
            NameText.text = string.Empty;
            MessageText.text = string.Empty;
            base.Show(callback);
        }

        /// <summary>
        /// The callback runs once the whole message is shown, typed out or skipped.
        /// </summary>
        public void Say(string name, string message, Action callback)
        {
            NameText.text = name;
            MessageText.text = string.Empty;
            _message = message;
            _typingTime = 0;
            _callback = callback;
        }

        public void Update()
        {
            if (_message != null)
            {
                _typingTime += Time.deltaTime;
                int length = (int)(_typingTime * CharactersPerSecond);

                if (length < _message.Length)
                {
                    MessageText.text = _message.Substring(0, length);
                }
                else
                {
                    Skip();
                }
            }
        }

        /// <summary>
        /// Shows the rest of the message at once; does nothing when no message is being typed.
        /// </summary>
        public void Skip()
        {
            if (_message != null)
            {
                MessageText.text = _message;
                _message = null;

                if (_callback != null)
                {
                    _callback();
                }
            }
        }
    }
}
