using System;
using System.Collections;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;

namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// Covers and uncovers the screen with the transitions among its children, and shows the
    /// loading indicator. The game starts covered: SplashScreen uncovers it once the core scene is
    /// loaded.
    /// </summary>
    public class ScreenTransitionManager : Singleton<ScreenTransitionManager>
    {
        public TransitionType DefaultTransitionType = TransitionType.CurtainVertical;
        public LoadingIndicator LoadingIndicator;

        private TransitionBase[] _transitions;
        private TransitionBase _activeTransition;
        private Action _callbacks;
        private TransitionPhase _phase = TransitionPhase.Covered;

        public TransitionPhase Phase
        {
            get
            {
                return _phase;
            }
        }

        public void Awake()
        {
            _transitions = GetComponentsInChildren<TransitionBase>(true);
        }

        public void Cover(Action callback = null)
        {
            Cover(DefaultTransitionType, callback);
        }

        public void Cover(TransitionType type, Action callback = null)
        {
            Cover(type, GetTransition(type).DefaultTransitionDuration, callback);
        }

        public void Cover(TransitionType type, float duration, Action callback = null)
        {
            StartTransition(GetTransition(type), duration, true, callback);
        }

        public void Uncover(Action callback = null)
        {
            Uncover(DefaultTransitionType, callback);
        }

        public void Uncover(TransitionType type, Action callback = null)
        {
            Uncover(type, GetTransition(type).DefaultTransitionDuration, callback);
        }

        public void Uncover(TransitionType type, float duration, Action callback = null)
        {
            StartTransition(GetTransition(type), duration, false, callback);
        }

        public void ShowLoadingIndicator()
        {
            LoadingIndicator.Show();
        }

        public void UpdateLoadingIndicator(float progress)
        {
            LoadingIndicator.UpdateProgress(progress);
        }

        public void HideLoadingIndicator()
        {
            LoadingIndicator.Hide();
        }

        private TransitionBase GetTransition(TransitionType type)
        {
            for (int i = 0; i < _transitions.Length; i++)
            {
                if (_transitions[i].GetTransitionType() == type)
                {
                    return _transitions[i];
                }
            }
            throw new ArgumentException("No transition of type " + type);
        }

        /// <summary>
        /// A screen already in the requested state calls back at once, whatever transition got it
        /// there; a pass already running that way only adds the callback. A pass the other way is
        /// turned back, and its callbacks are dropped.
        /// </summary>
        private void StartTransition(TransitionBase transition, float duration, bool covering, Action callback)
        {
            if (_phase == (covering ? TransitionPhase.Covered : TransitionPhase.Uncovered))
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            if (_phase == (covering ? TransitionPhase.Covering : TransitionPhase.Uncovering))
            {
                _callbacks += callback;
                return;
            }

            StopAllCoroutines();
            _callbacks = callback;

            // Another transition still on screen is taken off at once, so the requested one takes
            // over, e.g. the curtain lifts a screen that the black fade covered.
            if (_activeTransition != null && _activeTransition != transition && _phase != TransitionPhase.Uncovered)
            {
                _activeTransition.UpdateTransition(1f, false);
                _activeTransition.OnTransitionEnd(false);
            }
            _activeTransition = transition;
            _phase = covering ? TransitionPhase.Covering : TransitionPhase.Uncovering;

            StartCoroutine(TransitionCoroutine(transition, duration, covering));
        }

        /// <summary>
        /// A zero duration ends the pass at once, without waiting for a frame.
        /// </summary>
        private IEnumerator TransitionCoroutine(TransitionBase transition, float duration, bool covering)
        {
            transition.OnTransitionStart(covering);

            float time = 0f;
            while (time < duration)
            {
                transition.UpdateTransition(time / duration, covering);
                yield return null;
                time += Time.deltaTime;
            }

            transition.UpdateTransition(1f, covering);
            transition.OnTransitionEnd(covering);
            _phase = covering ? TransitionPhase.Covered : TransitionPhase.Uncovered;

            // Cleared before the calls, so a callback may start the next pass.
            Action callbacks = _callbacks;
            _callbacks = null;
            if (callbacks != null)
            {
                callbacks();
            }
        }
    }
}
