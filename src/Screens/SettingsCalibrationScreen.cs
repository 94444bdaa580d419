/*
 * Lets the player tune the clock hand calibration delay against a demo clock. The slider writes
 * each new value straight to GameManager and refreshes the clock and label. On arrival a coroutine
 * loads the stored value into the slider, shows and starts the demo clock, and only then uncovers
 * the screen.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;

namespace RallaLia.DiceBreaker.Screens 
{ 

    public class SettingsCalibrationScreen : GameScreen
    {
        private NavigationBar _navigationBar;

        public JudgmentClock TestClock;
        public Slider DelayValue;
        public Text DelayValueLabel;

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

            DelayValue.onValueChanged.AddListener(
                (v) =>
                {
                    GameManager.Instance.ClockHandCalibration = v;
                    RefreshUi();
                });
        }

        public override void OnNavigateTo(object context)
        {
            SoundManager.Instance.PlayMusic(MusicClips.INTRO);

            StartCoroutine(ActivateClock());
        }

        private IEnumerator ActivateClock()
        { 
            // Short wait before setup, so the scene objects are ready first.
            yield return new WaitForSeconds(0.1f);
            // If the stored value differs from the slider, this fires onValueChanged, which writes
            // the same value back and refreshes.
            DelayValue.value = GameManager.Instance.ClockHandCalibration;
            TestClock.Show(null);

            RefreshUi();

            TestClock.StartDemoMode();

            // The base call comes last, so the curtain lifts only once the clock is running.
            base.OnNavigateTo(null);
        }


        private void RefreshUi()
        {
            TestClock.CalibrationDelay = GameManager.Instance.ClockHandCalibration;
            // The delay is multiplied by 1000 for a millisecond label: 0.0125 shows as 12.50 ms
            // and 0.005 as 05.00 ms.
            DelayValueLabel.text = string.Format("{0:00.00} ms", TestClock.CalibrationDelay * 1000.0f);
        }
    }
}
