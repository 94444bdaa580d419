/*
 * Every frame, shows Value in a text label through a localized TIME_FORMAT string. It also fills a
 * progress image with Value over MaxValue, clamped to the 0-1 range.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    public class TimerElement : VisualElement
    {
        public float Value;
        public float MaxValue = 100f;
        [SerializeField]
        private Text _label;
        [SerializeField]
        private Image _progress;

        private string _timeFormatCache;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        private void Update()
        {
            // The format string is fetched on the first Update and reused after that.
            if (_timeFormatCache == null)
            {
                _timeFormatCache = LocalizationManager.GetLocalizedString("TIME_FORMAT");
            }
            _label.text = string.Format(_timeFormatCache, Value);
            // A MaxValue of zero is treated as one to avoid dividing by zero. For example, Value
            // 30 with MaxValue 100 fills 0.3.
            _progress.fillAmount = Mathf.Clamp(Value / (MaxValue == 0f ? 1f : MaxValue), 0f, 1f);
        }
    }
}
