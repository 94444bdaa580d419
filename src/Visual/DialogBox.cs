using System;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// A question with a title, a content, an optional icon and Yes/No or OK buttons. The answer
    /// (true for Yes and OK) goes to the callback once the box is closed.
    /// </summary>
    public class DialogBox : MonoBehaviour
    {
        public enum Buttons
        {
            YesNo,
            OkOnly,
        }

        public Text TitleLabel;
        public Text ContentLabel;
        public Transform IconContainer;
        public Button YesButton;
        public Button NoButton;
        public Button OkButton;

        private Action<bool> _callback;

        public void Awake()
        {
            YesButton.onClick.AddListener(() => Answer(true));
            NoButton.onClick.AddListener(() => Answer(false));
            OkButton.onClick.AddListener(() => Answer(true));
        }

        public void Show(string content, string title, Buttons buttons, GameObject iconPrefab, Action<bool> callback)
        {
            ContentLabel.text = content;
            TitleLabel.text = title;

            YesButton.gameObject.SetActive(buttons == Buttons.YesNo);
            NoButton.gameObject.SetActive(buttons == Buttons.YesNo);
            OkButton.gameObject.SetActive(buttons == Buttons.OkOnly);

            IconContainer.gameObject.SetActive(iconPrefab != null);
            if (iconPrefab != null)
            {
                Instantiate(iconPrefab, IconContainer);
            }

            _callback = callback;
            // Drawn over everything else, the boxes opened before included.
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The box is gone before the callback runs, so the callback may open the next box.
        /// </summary>
        private void Answer(bool answer)
        {
            SoundManager.PlayButtonClick();
            Destroy(gameObject);
            if (_callback != null)
            {
                _callback(answer);
            }
        }
    }
}
