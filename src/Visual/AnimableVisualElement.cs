/*
 * Shows and hides a UI element by playing its Animator's Show or Hide state from the start,
 * tracking the state and running queued callbacks when the animation finishes. Setting State
 * activates the game object for Hiding, Showing and Visible, deactivates it for Hidden, and leaves
 * it alone for Unknown. Show and Hide clear each other's pending callbacks, so only the latest
 * request's callbacks fire. DeactivateMeLater turns an element still Unknown at the end of the
 * frame into Hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RallaLia.DiceBreaker.Core;
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    [RequireComponent(typeof(Animator))]
    public abstract class AnimableVisualElement : VisualElement
    {
        public static int HIDE_HASH = Animator.StringToHash("Hide");
        public static int SHOW_HASH = Animator.StringToHash("Show");

        public enum TransitionState
        {
            Unknown,
            Hiding,
            Hidden,
            Showing,
            Visible,
        }

        TransitionState _state;

        public TransitionState State
        {
            get
            {
                return _state;
            }
            protected set
            {
                _state = value;

                switch (_state)
                {
                    case TransitionState.Hiding:
                        gameObject.SetActive(true);
                        break;
                    case TransitionState.Hidden:
                        gameObject.SetActive(false);
                        break;
                    case TransitionState.Showing:
                        gameObject.SetActive(true);
                        break;
                    case TransitionState.Visible:
                        gameObject.SetActive(true);
                        break;
                    default:
                        break;
                }
            }
        }

        Animator _animator;
        /// <summary>
        /// Callbacks waiting for the running hide or show; several callers can queue on one
        /// animation.
        /// </summary>
        List<Action> _hideCallbacks = new List<Action>(2);
        List<Action> _showCallbacks = new List<Action>(2);

        public override void Awake()
        {
            base.Awake();

            _animator = GetComponent<Animator>();
        }

        protected override System.Collections.IEnumerator DeactivateMeLater()
        {
            // Waiting to the end of the frame lets a Show or Hide issued in the same frame set the
            // state first, so only an untouched element is hidden.
            yield return new WaitForEndOfFrame();
            if (State == TransitionState.Unknown)
            {
                State = TransitionState.Hidden;
            }
        }

        public override void Show(Action callback = null)
        {
            // A Show discards the callbacks of any hide in progress, so they never fire.
            _hideCallbacks.Clear();

            if (callback != null)
            {
                _showCallbacks.Add(callback);
            }

            // Already visible: the callbacks run at once, before Show returns.
            if (State == TransitionState.Visible)
            {
                FireOnShowCallbacks();
                return;
            }

            // Already showing: the callback just joins the queue and fires with the animation that
            // is running.
            if (State == TransitionState.Showing)
            {
                return;
            }

            State = TransitionState.Showing;

            if (!_animator.isInitialized)
            { 
                // Rebinding readies an animator that is not yet initialized so the state can be
                // played.
                _animator.Rebind();
            }
            // Show(a) followed by Show(b) during the animation runs a and then b once State
            // becomes Visible.
            StartCoroutine(AnimatorHelper.PlayFromBegining(_animator, SHOW_HASH, () =>
            {
                State = TransitionState.Visible;
                FireOnShowCallbacks();
            }));
        }

        void FireOnShowCallbacks()
        {
            for (int i = 0; i < _showCallbacks.Count; i++)
            {
                _showCallbacks[i]();
            }
            _showCallbacks.Clear();
        }

        public override void Hide(Action callback = null)
        {
            // A Hide discards the callbacks of any show in progress, mirroring Show.
            _showCallbacks.Clear();

            if (callback != null)
            { 
                _hideCallbacks.Add(callback);
            }

            if (State == TransitionState.Hidden)
            {
                FireOnHideCallbacks();
                return;
            }

            if (State == TransitionState.Hiding)
            {
                return;
            }

            // Hiding keeps the object active so the hide animation can play; it is deactivated
            // only when Hidden is set in the completion callback.
            State = TransitionState.Hiding;

            if (!_animator.isInitialized)
            { 
                _animator.Rebind();
            }
            StartCoroutine(AnimatorHelper.PlayFromBegining(_animator, HIDE_HASH, () =>
            {
                State = TransitionState.Hidden;
                FireOnHideCallbacks();
            }));
        }

        void FireOnHideCallbacks()
        {
            for (int i = 0; i < _hideCallbacks.Count; i++)
            {
                _hideCallbacks[i]();
            }
            _hideCallbacks.Clear();
        }
    }
}
