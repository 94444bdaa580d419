/*
 * Settings screen whose controls are all wired in Awake: language, auto attack, restarting
 * progress, links to the calibration and quality screens, and music and effects volume. Language
 * and auto attack are read from storage when wired, while the volume sliders are refreshed from
 * SoundManager on each visit. Backup and restore buttons are hidden in both game modes, and
 * restart is offered only for a local game.
 */
using UnityEngine;
using UnityEngine.UI;

using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;

namespace RallaLia.DiceBreaker.Screens
{ 
    public class SettingsScreen : GameScreen
    {
        private NavigationBar _navigationBar;
        public Dropdown LanguageSelect;
        public Button TouchDelayCalibration;
        public Button BackupProgress;
        public Button RestoreProgress;
        public Button RestartGame;
        public Button Quality;
        public Slider MusicVolume;
        public Slider SfxVolume;
        public Toggle AutoAttack;
        public Text VersionLabel;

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

            // The dropdown value is set before the listener is added, so this initial assignment
            // does not trigger a language change.
            LanguageSelect.value = LocalizationManager.GetLangCodeIndex();
            LanguageSelect.onValueChanged.AddListener(
                (value) =>
                {
                    LocalizationManager.SetLangCode(value);
                    // After the language is set, RefreshScreen is opened; it navigates back again
                    // one frame later.
                    ScreensManager.Instance.NavigateTo(typeof(RefreshScreen));
                });

            // Same order as the dropdown: the toggle is set first so loading it does not save the
            // game.
            AutoAttack.isOn = GameManager.Instance.Variables.GetBool("autoattack", false);
            AutoAttack.onValueChanged.AddListener(
                (v) =>
                {
                    GameManager.Instance.Variables.SetBool("autoattack", v);
                    GameManager.Instance.SaveGame();
                });

            if (GameManager.Instance.IsLocalGame)
            {
                BackupProgress.gameObject.SetActive(false);
                RestoreProgress.gameObject.SetActive(false);

                RestartGame.onClick.AddListener(
                () =>
                {
                    SoundManager.PlayButtonClick();
                    
                    MessageManager.Instance.ShowDialogBox("Zostanie usunięty stan gry. Czy napewno chcesz kontynuować?", 
                        "UWAGA", 
                        DialogBox.Buttons.YesNo,
                        (result) =>
                        {
                            // On confirm the screen is covered with a black fade, progress is
                            // restarted once the cover finishes, and the main menu is opened once
                            // the restart finishes; a No answer does nothing.
                            if (result)
                            {
                                ScreenTransitionManager.Instance.Cover(TransitionType.FadeBlack,
                                    () =>
                                        {
                                            GameManager.Instance.RestartGameProgress(() =>
                                             {
                                                 ScreensManager.Instance.NavigateTo(typeof(MainMenuScreen));
                                             });
                                        });
                            }
                        });

                });

            }
            else
            {
                // Outside a local game restart is hidden as well, so none of the three progress
                // buttons shows.
                BackupProgress.gameObject.SetActive(false);
                RestoreProgress.gameObject.SetActive(false);

                RestartGame.gameObject.SetActive(false);
            }

            TouchDelayCalibration.onClick.AddListener( 
                () =>
                {
                    SoundManager.PlayButtonClick();
                    ScreensManager.Instance.NavigateTo(typeof(SettingsCalibrationScreen));
                });

            Quality.onClick.AddListener(
                () =>
                {
                    SoundManager.PlayButtonClick();
                    ScreensManager.Instance.NavigateTo(typeof(SettingsQuality));
                });
            
            MusicVolume.onValueChanged.AddListener( 
                (v) =>
                { 
                    SoundManager.Instance.MusicVolume = v;
                }); 

            SfxVolume.onValueChanged.AddListener(
                (v) =>
                {
                    SoundManager.Instance.SFXVolume = v;
                });

            // The label joins the application version and the data version reported by
            // GameManager.
            VersionLabel.text = "ver. "+ Application.version + "; " + GameManager.Instance.GetDataVersionString();
        }


        public override void OnNavigateTo(object context)
        {
            base.OnNavigateTo(context);
            SoundManager.Instance.PlayMusic(MusicClips.INTRO);

            // If a value differs from the slider, its change listener runs and writes the same
            // volume back.
            MusicVolume.value = SoundManager.Instance.MusicVolume;
            SfxVolume.value = SoundManager.Instance.SFXVolume;
        }
    }
}
