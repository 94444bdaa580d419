/*
 * Boots the game: it additively loads the core scene, waits a frame, instantly uncovers the black
 * fade, and runs the game manager's initialization coroutine to completion. It then waits until at
 * least one second has passed since start. Finally it fades to black over 0.8 seconds, and in the
 * fade's callback loads quality settings and navigates to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Screens
{
    public class SplashScreen : GameScreen
    {
        public override bool AddMeToNavigationHistory
        {
            get
            {
                return false;
            }
        }

        public System.Collections.IEnumerator Start()
        {
            //Let's wait 1 sec at least
            float minimumEndTime = Time.time + 1f;

            //Load core scene
            SceneManager.LoadScene("core", LoadSceneMode.Additive);
            // Unity finishes an additive scene load on the next frame, so the core scene's objects
            // exist only after this yield.
            yield return null;
            

            ScreenTransitionManager.Instance.Uncover(TransitionType.FadeBlack, 0f, null);
            yield return StartCoroutine(GameManager.Instance.Initialize());


            //More time
            while (minimumEndTime > Time.time)
            {
                yield return null;
            }

            ScreenTransitionManager.Instance.Cover(TransitionType.FadeBlack, 0.8f, () =>
            {
                QualityManager.Instance.LoadSettings();
                //Go to main menu
                ScreensManager.Instance.NavigateTo(typeof(MainMenuScreen), null);
            });
            
        }
    }
}
