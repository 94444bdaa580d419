/*
 * Lists three tutorials, each behind a button that plays a click sound and opens the tutorial
 * screen with that tutorial's id. Awake hides the navigation bar's buttons and cash display,
 * leaving only back. Each tutorial's end callback navigates back, so finishing or skipping one
 * returns here.
 */
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Screens
{
    public class TutorialsScreen : GameScreen
    {
        NavigationBar _navigationBar;
        public Button Tutorial1;
        public Button Tutorial2;
        public Button Tutorial3;
        public override bool AddMeToNavigationHistory
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Hides every navigation bar button except back, and also the cash display; nothing
        /// changes when no bar is found.
        /// </summary>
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

        /// <summary>
        /// Click listeners are set on each navigation; those of an earlier visit go first, so one
        /// click starts one navigation.
        /// </summary>
        public override void OnNavigateTo(object context)
        {
            base.OnNavigateTo(context);
            Tutorial1.onClick.RemoveAllListeners();
            Tutorial2.onClick.RemoveAllListeners();
            Tutorial3.onClick.RemoveAllListeners();
            // The ids tutorial_1 to tutorial_3 are the names TutorialScreen loads from the
            // Tutorials folder in Resources.
            Tutorial1.onClick.AddListener(() =>
                {
                    SoundManager.PlayButtonClick();
                    // Each click builds a fresh context carrying the id and an end callback.
                    Singleton<ScreensManager>.Instance.NavigateTo(typeof(TutorialScreen),
                        new TutorialContext()
                        {
                            TutorialId = "tutorial_1",
                            AfterTutorialCallback = () =>
                            {
                                // Returns from the tutorial screen to this list, since
                                // TutorialScreen.End calls this callback instead of navigating
                                // back itself.
                                Singleton<ScreensManager>.Instance.NavigateBack();
                            }

                        });
                }
            );
            Tutorial2.onClick.AddListener(() =>
            {
                SoundManager.PlayButtonClick();
                Singleton<ScreensManager>.Instance.NavigateTo(typeof(TutorialScreen),
                    new TutorialContext()
                    {
                        TutorialId = "tutorial_2",
                        AfterTutorialCallback = () =>
                        {
                            Singleton<ScreensManager>.Instance.NavigateBack();
                        }

                    });
            }
            );
            Tutorial3.onClick.AddListener(() =>
            {
                SoundManager.PlayButtonClick();
                Singleton<ScreensManager>.Instance.NavigateTo(typeof(TutorialScreen),
                    new TutorialContext()
                    {
                        TutorialId = "tutorial_3",
                        AfterTutorialCallback = () =>
                        {
                            Singleton<ScreensManager>.Instance.NavigateBack();
                        }

                    });
            }
            );
        }
    }
}
