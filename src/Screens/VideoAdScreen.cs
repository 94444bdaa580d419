/*
 * Leaves as soon as it is navigated to by going back, and reports false for
 * AddMeToNavigationHistory.
 */
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Screens
{
    public class VideoAdScreen : GameScreen
    {
        public override bool AddMeToNavigationHistory
        {
            get
            {
                return false;
            }
        }



        public override void OnNavigateTo(object context)
        {
            ScreensManager.Instance.NavigateBack();
        }
    }
}
