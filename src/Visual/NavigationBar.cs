/*
 * Wires each bar button once, in Awake. A Show button plays the click sound and asks
 * ScreensManager to navigate to its screen's type, while GoBack plays the same sound and navigates
 * back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// The bar of the menu screens. Each screen shows the buttons it wants; each Show button leads
    /// to its screen and GoBack to the previous one.
    /// </summary>
    public class NavigationBar : MonoBehaviour
    {
        public Button ShowBoxesButton;
        public Button ShowFusionButton;
        public Button ShowPlayerProfileButton;
        public Button ShowSettingsButton;
        public Button ShowShopButton;
        public Button GoBackButton;

        public GameObject ShowPlayerProfileButtonNotification;
        public CashCounter Cash;

        public void Awake()
        {
            NavigateOnClick(ShowBoxesButton, typeof(Screens.BoxesScreen));
            NavigateOnClick(ShowFusionButton, typeof(Screens.DiceFusionScreen));
            NavigateOnClick(ShowPlayerProfileButton, typeof(Screens.PlayerProfileScreen));
            NavigateOnClick(ShowSettingsButton, typeof(Screens.SettingsScreen));
            NavigateOnClick(ShowShopButton, typeof(Screens.ShopScreen));

            GoBackButton.onClick.AddListener(
                () =>
                {
                    SoundManager.PlayButtonClick();
                    ScreensManager.Instance.NavigateBack();
                });
        }

        private void NavigateOnClick(Button button, Type screenType)
        {
            // screenType is captured per call, so each button keeps its own screen type.
            button.onClick.AddListener(
                () =>
                {
                    SoundManager.PlayButtonClick();
                    ScreensManager.Instance.NavigateTo(screenType);
                });
        }
    }
}
