/*
 * Fades a full-screen black Image in while covering and out while uncovering, changing only its
 * alpha by progress. The CanvasGroup blocks raycasts for the whole transition. It releases them,
 * together with the image, only when an uncovering ends, so after a cover the screen stays black
 * and input stays blocked until an uncover runs. Awake reads the Image from the same object, so
 * one must be attached.
 */
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FadeBlackTransition : TransitionBase
    {
        Image fadeBlack;
        CanvasGroup canvasGroup;
        static Color BLACK_OPAQUE = new Color(0f, 0f, 0f, 1f);
        static Color BLACK_TRANSPARENT = new Color(0f, 0f, 0f, 0f);

        public void Awake()
        {
            fadeBlack = GetComponent<Image>();
            canvasGroup = GetComponent<CanvasGroup>();
        }

        public override void OnTransitionStart(bool covering)
        {
            base.OnTransitionStart(covering);

            fadeBlack.enabled = true;
            canvasGroup.blocksRaycasts = true;
            canvasGroup.interactable = true;
        }

        public override void OnTransitionEnd(bool covering)
        {
            base.OnTransitionEnd(covering);
            if (!covering)
            {
                fadeBlack.enabled = false;
                canvasGroup.blocksRaycasts = false;
                canvasGroup.interactable = false;
            }
        }

        public override void UpdateTransition(float progress, bool covering)
        {
            if (covering)
            {
                // Progress 0.5 gives black at half alpha; the colour channels stay 0 throughout.
                fadeBlack.color = Color.Lerp(BLACK_TRANSPARENT, BLACK_OPAQUE, progress);
            }
            else
            {
                fadeBlack.color = Color.Lerp(BLACK_OPAQUE, BLACK_TRANSPARENT, progress);
            }
        }

        public override TransitionType GetTransitionType()
        {
            return TransitionType.FadeBlack;
        }
    }
}
