/*
 * Base class for screens: OnNavigateTo starts a coroutine that lifts the vertical curtain
 * transition, and OnNavigateFrom returns null unless a screen overrides it.
 */
using System.Collections;

using UnityEngine;

 
  namespace RallaLia.DiceBreaker.Screens
{
    public abstract class GameScreen : MonoBehaviour
    {
        public abstract bool AddMeToNavigationHistory { get; }

        public virtual void OnNavigateTo(object context)
        {
            this.StartCoroutine(UncoverScreenOnSceneLoad());
        }

        public virtual object OnNavigateFrom()
        {
            return null;
        }

        protected virtual IEnumerator UncoverScreenOnSceneLoad()
        { 
            // Waits one frame before uncovering; nothing is uncovered if no transition manager
            // exists.
            yield return null;

            if (ScreenTransitionManager.Instance)
            { 
                ScreenTransitionManager.Instance.Uncover(TransitionType.CurtainVertical);
            }
        } 
    }
}
