/*
 * Plays Animator states from their start and, as coroutines, waits until a state has finished
 * playing on layer 0 before calling a callback. The wait advances frame by frame, with a 100-frame
 * limit on waiting for the state to appear.
 */
using System.Collections;
using UnityEngine;

namespace RallaLia
{
    public static class AnimatorHelper
    {
        public static void PlayFromBegining(Animator _animator, int _stateShortNameHash)
        {
            // Layer -1 lets Unity pick the layer that holds the state; normalized time 0 restarts
            // the state even if it is already playing.
            _animator.Play(_stateShortNameHash, -1, 0);
        }

        public static IEnumerator PlayFromBegining(Animator _animator, int _stateShortNameHash, System.Action _callback)
        {
            // Play runs when this method is called, not when the coroutine starts, because only
            // the returned enumerator waits.
            _animator.Play(_stateShortNameHash, -1, 0);
            return WaitForAnimationEnd(_animator, _stateShortNameHash, _callback);
        }

        public static IEnumerator WaitForAnimationEnd(Animator _animator, int _stateShortNameHash, System.Action _callback = null)
        {
            // Waits one frame so the Play request shows up in the state info.
            yield return null;

            AnimatorStateInfo animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo nextAnimatorStateInfo = _animator.GetNextAnimatorStateInfo(0);

            // Allows at most 100 more frames for the target to become current or next. If it never
            // appears, the waits below are skipped and the callback still runs.
            int safeConter = 100;
            while (nextAnimatorStateInfo.shortNameHash != _stateShortNameHash &&
                   animatorStateInfo.shortNameHash != _stateShortNameHash &&
                   safeConter-- > 0)
            {
                yield return null;
                animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                nextAnimatorStateInfo = _animator.GetNextAnimatorStateInfo(0);
            }

            if (nextAnimatorStateInfo.shortNameHash == _stateShortNameHash)
            {
                // If the target state is only the next one in a transition, waits until it becomes
                // the current state, or until another transition takes its place.
                while (animatorStateInfo.shortNameHash != _stateShortNameHash && nextAnimatorStateInfo.shortNameHash == _stateShortNameHash)
                {
                    yield return null;
                    animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                    nextAnimatorStateInfo = _animator.GetNextAnimatorStateInfo(0);
                }
            }
            // normalizedTime reaches 1 at the end of one pass, so a looping state ends the wait
            // after its first loop.
            if (animatorStateInfo.shortNameHash == _stateShortNameHash)
            {
                while (animatorStateInfo.shortNameHash == _stateShortNameHash && animatorStateInfo.normalizedTime < 1)
                {
                    yield return null;
                    animatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                }
            }

            if (_callback != null)
            {
                _callback();
            }
        }
    }
}
