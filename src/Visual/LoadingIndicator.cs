/*
 * A loading overlay that starts active. Show moves it to the last sibling so it draws above its
 * siblings. Both Show and Hide clear and hide the progress text until UpdateProgress reports a
 * value.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace RallaLia.DiceBreaker.Visual
{
    public class LoadingIndicator : VisualElement
    {
        public Text ProgressText;

        public override bool StartAsDeactivated
        {
            get
            {
                return false;
            }
        }

        public void UpdateProgress(float progress)
        {
            if (!ProgressText.gameObject.activeSelf)
            {
                ProgressText.gameObject.SetActive(true);
            }
            // Progress is a fraction from 0 to 1 shown as a rounded whole percentage, so 0.456
            // becomes "46 %".
            ProgressText.text = string.Format("{0:0} %", (progress * 100f));
        }

        public override void Show(Action callback = null)
        {
            ProgressText.text = string.Empty;
            ProgressText.gameObject.SetActive(false);
            gameObject.transform.SetAsLastSibling();
            base.Show(callback);
        }

        public override void Hide(Action callback = null)
        {
            ProgressText.text = string.Empty;
            ProgressText.gameObject.SetActive(false);
            base.Hide(callback);
        }
    }
}
