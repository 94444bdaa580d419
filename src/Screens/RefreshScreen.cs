/*
 * Navigates back one frame after arriving; SettingsScreen goes here after a language change, and
 * no uncover is started because the base method is not called.
 */
using System.Collections;

using UnityEngine;

 
  namespace RallaLia.DiceBreaker.Screens
{ 

    public class RefreshScreen : GameScreen
    { 
        public override bool AddMeToNavigationHistory { get { return false; } }

        public override void OnNavigateTo(object context)
        {
            this.StartCoroutine(WaitAndNavigateBack());
        }

        private IEnumerator WaitAndNavigateBack()
        {
            yield return null;
            ScreensManager.Instance.NavigateBack();
        }
    }
}
