/*
 * Base for screen transitions: subclasses set their look from a progress value for covering or
 * uncovering and report their type, with start and end hooks that are empty here.
 */
using RallaLia.DiceBreaker.Core;
using UnityEngine;


namespace RallaLia.DiceBreaker
{
    public abstract class TransitionBase : MonoBehaviour
    {
        public float DefaultTransitionDuration = 0.7f;

        public virtual void OnTransitionStart(bool covering)
        {
        }

        public virtual void OnTransitionEnd(bool covering)
        {
        }

        public abstract void UpdateTransition(float progress, bool covering);

        public abstract TransitionType GetTransitionType();
    }
}
