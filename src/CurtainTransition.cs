/*
 * Slides a RectTransform across its parent area to cover or uncover the screen, either
 * horizontally or vertically. OnTransitionStart enables the images and computes off-screen start
 * and end points from the current rect size plus an edge margin. It must therefore run before
 * UpdateTransition, which lerps localPosition by progress. Covering moves from the positive side
 * to the origin, and uncovering continues from the origin to the negative side, so the curtain
 * keeps travelling in one direction. The images are disabled only after an uncovering ends.
 */
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker
{
    public class CurtainTransition : TransitionBase
    {
        public bool IsHorizontal;
        /// <summary>
        /// Extra distance beyond the rect's width or height, so the curtain's edge lies fully
        /// outside the rect at the start and end positions.
        /// </summary>
        public float EdgeWidth = 256;
        public float EdgeHeight = 256;
        private RectTransform rectTransform;
        Vector3 uncoveredPositionHorizontalBegining;
        Vector3 uncoveredPositionVerticalBegining;
        Vector3 uncoveredPositionHorizontalEnding;
        Vector3 uncoveredPositionVerticalEnding;

        Vector3 coveredPosition;

        public Image[] ImageElements;

        public void Awake()
        {
            rectTransform = (RectTransform)transform;
        }

        public override void OnTransitionStart(bool covering)
        {
            base.OnTransitionStart(covering);

            SetEnableToImages(true);

            // Example: a 1080-wide rect with EdgeWidth 256 starts covering at x = 1336 and ends
            // uncovering at x = -1336.
            uncoveredPositionHorizontalBegining = new Vector3(rectTransform.rect.width + EdgeWidth, 0, 0);
            uncoveredPositionVerticalBegining = new Vector3(0, rectTransform.rect.height + EdgeHeight, 0);

            uncoveredPositionHorizontalEnding = new Vector3(-(rectTransform.rect.width + EdgeWidth), 0, 0);
            uncoveredPositionVerticalEnding = new Vector3(0, -(rectTransform.rect.height + EdgeHeight), 0);

            coveredPosition = Vector3.zero;
        }

        public override void OnTransitionEnd(bool covering)
        {
            base.OnTransitionEnd(covering);
            if (!covering)
            {
                SetEnableToImages(false);
            }
        }

        void SetEnableToImages(bool enable)
        {
            if (ImageElements != null)
            {
                for (int i = 0; i < ImageElements.Length; i++)
                {
                    ImageElements[i].enabled = enable;
                }
            }
        }

        public override void UpdateTransition(float progress, bool covering)
        {
            if (covering)
            {
                rectTransform.localPosition = Vector3.Lerp(IsHorizontal ? uncoveredPositionHorizontalBegining : uncoveredPositionVerticalBegining, coveredPosition, progress);
            }
            else
            {
                rectTransform.localPosition = Vector3.Lerp(coveredPosition, IsHorizontal ? uncoveredPositionHorizontalEnding : uncoveredPositionVerticalEnding, progress);
            }
        }

        public override TransitionType GetTransitionType()
        {
            return IsHorizontal ? TransitionType.CurtainHorizontal : TransitionType.CurtainVertical;
        }
    }
}
