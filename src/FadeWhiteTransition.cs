/*
 * Fades a full-screen white Image in while covering and out while uncovering. The CanvasGroup is
 * set to block raycasts when any transition starts. The image and the blocking are turned off only
 * at the end of an uncover, so a finished cover leaves white on screen and input blocked. The
 * Image must sit on the same object, since Awake looks it up there.
 */
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FadeWhiteTransition : TransitionBase
    {
        Image fadeWhite;
        CanvasGroup canvasGroup;
        static Color WHITE_OPAQUE = new Color(1f, 1f, 1f, 1f);
        static Color WHITE_TRANSPARENT = new Color(1f, 1f, 1f, 0f);

        public void Awake()
        {
            fadeWhite = GetComponent<Image>();
            canvasGroup = GetComponent<CanvasGroup>();
        }

        public override void OnTransitionStart(bool covering)
        {
            base.OnTransitionStart(covering);

            fadeWhite.enabled = true;
            canvasGroup.blocksRaycasts = true;
            canvasGroup.interactable = true;
        }

        public override void OnTransitionEnd(bool covering)
        {
            base.OnTransitionEnd(covering);
            if (!covering)
            {
                fadeWhite.enabled = false;
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
            }
        }

        public override void UpdateTransition(float progress, bool covering)
        {
            if (covering)
            {
                // Only alpha moves: progress 0 is clear white and 1 is fully opaque.
                fadeWhite.color = Color.Lerp(WHITE_TRANSPARENT, WHITE_OPAQUE, progress);
            }
            else
            {
                fadeWhite.color = Color.Lerp(WHITE_OPAQUE, WHITE_TRANSPARENT, progress);
            }
        }

        public override TransitionType GetTransitionType()
        {
            return TransitionType.FadeWhite;
        }
    }
}
