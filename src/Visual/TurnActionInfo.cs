using System;
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// The banner announcing the action a fighter chose for the turn.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class TurnActionInfo : VisualElement
    {
        private static int ANIMATE_HASH = Animator.StringToHash("Animate");

        /// <summary>
        /// One banner per BattleAction, in its order.
        /// </summary>
        public GameObject[] Banners;

        private Animator _animator;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        protected override void InitializeOnAwake()
        {
            base.InitializeOnAwake();
            _animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Hides itself when the animation ends, then calls back.
        /// </summary>
        public void ShowAndAnimate(BattleAction action, Action callback)
        {
            for (int i = 0; i < Banners.Length; i++)
            {
                Banners[i].SetActive(i == (int)action);
            }
            Show();
            StartCoroutine(AnimatorHelper.PlayFromBegining(_animator, ANIMATE_HASH, () => Hide(callback)));
        }
    }
}
