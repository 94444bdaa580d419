using UnityEngine;
using System;

namespace RallaLia.DiceBreaker.Visual
{
    public class DiceBox : MonoBehaviour
    {
        public Transform[] Slots;

        private Animator _animator;
        private Action _callback;

        public static int OPEN_HASH = Animator.StringToHash("Open");
        
        public void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Open(Action callback)
        {
            // Only the latest callback is kept, so calling Open again before the hiding ends
            // replaces the earlier one.
            _callback = callback;
            _animator.SetTrigger(OPEN_HASH);
        }

        /// <summary>
        /// Called by an animation event at the end of the hide clip. Nothing in this class calls it.
        /// </summary>
        public void OnHidingEnd()
        {
            if (_callback != null)
            {
                _callback();
            }
        }
    }
}
