/*
 * Main menu that wires its buttons in Awake, asks before quitting on Escape, and on the first
 * visit diverts to the intro comic. The Start button shows the difficulty selector with the levels
 * loaded in OnNavigateTo, after a one-time question about auto attack whose answer is saved to the
 * game variables. Settings, tutorials and credits lead to other screens, and the rate button runs
 * a chain of yes/no dialogs.
 */
using UnityEngine;
using UnityEngine.UI;

using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;

 
  namespace RallaLia.DiceBreaker.Screens
{ 

    public class MainMenuScreen : GameScreen
    {
        public DificultyLevelSelection DificultyLevelSelector;
        public Button StartButton;
        public Button SettingsButton;
        public Button TutorialsButton;
        public Button CreditsButton;

        public Button FacebookButton;
        public Button TwittersButton;
        public Button RateAppButton;
         

        /// <summary>
        /// Filled by OnNavigateTo on a normal visit and passed to the difficulty selector by the
        /// Start button; it stays null until then.
        /// </summary>
        private DificultyLevelsContext _dificultylevelsContext;
        private bool _exitWarningVisible;
 
        public override bool AddMeToNavigationHistory { get { return true; } }

        public void Awake()
        {
           
            StartButton.onClick.AddListener(
                () =>
                {
                    SoundManager.PlayStartButtonClick();

                    // The question is asked once: either answer sets autoattack_selected, so later
                    // clicks go straight to the selector.
                    if (!GameManager.Instance.Variables.GetBool("autoattack_selected", false))
                    {
                        MessageManager.Instance.ShowDialogBox(LocalizationManager.GetLocalizedString("message_auto_attack_content"),
                            LocalizationManager.GetLocalizedString("message_auto_attack_title"), 
                            DialogBox.Buttons.YesNo,
                            (v) =>
                            {
                                // Both answers continue to the selector; v only decides the stored
                                // autoattack value, and the game is saved before the selector
                                // opens.
                                GameManager.Instance.Variables.SetBool("autoattack_selected", true);
                                GameManager.Instance.Variables.SetBool("autoattack", v);
                                GameManager.Instance.SaveGame();

                                DificultyLevelSelector.Show(_dificultylevelsContext);
                            }); 
                    }
                    else
                    {
                        DificultyLevelSelector.Show(_dificultylevelsContext);
                    }
                }); 
 
            SettingsButton.onClick.AddListener(
                () =>
                {
                    SoundManager.PlayButtonClick();
                    ScreensManager.Instance.NavigateTo(typeof(SettingsScreen));
                });

            TutorialsButton.onClick.AddListener(
                () =>
                {
                    SoundManager.PlayButtonClick();
                    ScreensManager.Instance.NavigateTo(typeof(TutorialsScreen));
                });

            CreditsButton.onClick.AddListener(
                () =>
                {
                    SoundManager.PlayButtonClick();
                    // The context passed to the credits screen is an Action whose call navigates
                    // back.
                    ScreensManager.Instance.NavigateTo(typeof(CreditsScreen), 
                        (System.Action)(() => { ScreensManager.Instance.NavigateBack(); }));
                });
 
            FacebookButton.onClick.AddListener(
                () =>
                {
                    return;
                });

            TwittersButton.onClick.AddListener(
                () =>
                {
                    return;
                });

            RateAppButton.onClick.AddListener(
                () =>
                {
                    MessageManager.Instance.ShowDialogBox(LocalizationManager.GetLocalizedString("message_gamereview_content"),
                        LocalizationManager.GetLocalizedString("message_gamereview_title"), DialogBox.Buttons.YesNo,
                        (likeGame) =>
                        {
                            // A yes answer opens the store page; a no answer offers a second
                            // dialog for sending a suggestion by email.
                            if(likeGame)
                                Application.OpenURL("market://details?id=com.example.dicebreaker");
                            else
                            {
							    MessageManager.Instance.ShowDialogBox(LocalizationManager.GetLocalizedString("message_gamereviewcontact_content"), 
                                    LocalizationManager.GetLocalizedString("message_gamereviewcontact_title"), DialogBox.Buttons.YesNo, 
							        (sendEmail) =>
							        {
                                        if (sendEmail)
                                        {
                                            // The email has a localized subject and an empty body.
                                            SendEmailHelpers.SendEmail("contact@studio.example",
                                                LocalizationManager.GetLocalizedString("suggestion_email_title"), 
                                                string.Empty);
                                        }  
							        });
                            }
                        });
                });
        }


        public void Update()
        {
            // The flag blocks a second exit dialog while one is open; it is cleared in the
            // callback whatever the answer, so Escape works again after a No.
            if (Input.GetKeyDown(KeyCode.Escape) && !_exitWarningVisible)
            {
                _exitWarningVisible = true;
                MessageManager.Instance.ShowDialogBox(LocalizationManager.GetLocalizedString("message_exit_content"), 
                    LocalizationManager.GetLocalizedString("message_exit_title"),
                    DialogBox.Buttons.YesNo,
                    (quit) =>
                    {
                        if(quit)
                        {
                            Application.Quit();
                        }
                        _exitWarningVisible = false;
                    });
            }
        }

        public override void OnNavigateTo(object context)
        {
            // show_intro defaults to true, so a fresh save shows the comic once; the flag is
            // cleared and saved before navigating so the comic is not shown again.
            if (GameManager.Instance.Variables.GetBool("show_intro", true))
            {
                GameManager.Instance.Variables.SetBool("show_intro", false);
                GameManager.Instance.SaveGame();
                ScreensManager.Instance.NavigateTo(typeof(ComicScreen), new CutsceneContext() { CutsceneId = "comic_0" });
                // Returning early skips the base uncover, the music, loading the difficulty levels
                // and clearing the history for this call.
                return;
            }

            base.OnNavigateTo(context);
            _dificultylevelsContext = GameManager.Instance.GetDificultyLevels();
            SoundManager.Instance.PlayMusic(MusicClips.INTRO);

            ScreensManager.Instance.ClearHistory();
        }
    }
}
