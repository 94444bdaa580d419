/*
 * Lets the player pick a quality level with a slider; the range and current value come from
 * QualityManager on arrival, and the choice is applied and saved only when the screen is left.
 */
using UnityEngine;
using UnityEngine.UI;

using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;

namespace RallaLia.DiceBreaker.Screens
{ 
    public class SettingsQuality : GameScreen
    {
        private NavigationBar _navigationBar;
        public Slider QualitySlider;


        public override bool AddMeToNavigationHistory { get { return true; } }

        
        public void Awake()
        {
            _navigationBar = FindObjectOfType<NavigationBar>();
            if (_navigationBar)
            {
                _navigationBar.ShowBoxesButton.gameObject.SetActive(false);
                _navigationBar.ShowFusionButton.gameObject.SetActive(false);

                _navigationBar.ShowPlayerProfileButton.gameObject.SetActive(false);
                _navigationBar.ShowSettingsButton.gameObject.SetActive(false);
                _navigationBar.ShowShopButton.gameObject.SetActive(false);

                _navigationBar.GoBackButton.gameObject.SetActive(true);
                _navigationBar.Cash.gameObject.SetActive(false);
            }
        }


        public override void OnNavigateTo(object context)
        {
            base.OnNavigateTo(context);

            QualitySlider.maxValue = QualityManager.Instance.MaxQuality;
            QualitySlider.minValue = QualityManager.Instance.MinQuality;
            // The value is set after both bounds, so it is clamped to the new range rather than
            // the slider's previous one.
            QualitySlider.value = QualityManager.Instance.Quality;
        }


        public override object OnNavigateFrom()
        {
            // The cast truncates a fractional slider value, for example 2.7 becomes 2.
            QualityManager.Instance.Quality = (int)QualitySlider.value;
            QualityManager.Instance.ApplySettings();
            QualityManager.Instance.SaveSettings();
            // Settings are applied before they are saved; the base result returned here is null.
            return base.OnNavigateFrom();
        }
    }
}
