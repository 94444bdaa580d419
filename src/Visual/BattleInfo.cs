/*
 * Shows a timed banner holding either a text message or a KO sprite. Each entry point enables one
 * of the two visuals, calls the base Show, then starts ShowAndHide. ShowAndHide plays the
 * Animator's Show state, waits, plays Hide and finally calls the callback if one was given.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace RallaLia.DiceBreaker.Visual
{
    public class BattleInfo : VisualElement
    {
        /// <summary>
        /// The Animator state hashes are computed once and shared by all instances.
        /// </summary>
        private static int SHOW_HASH = Animator.StringToHash("Show");
        private static int HIDE_HASH = Animator.StringToHash("Hide");

        public Text Message;
        public SpriteRenderer KOSprite;
        private Animator _animator;

        protected override void InitializeOnAwake()
        {
            base.InitializeOnAwake();
            _animator = GetComponent<Animator>();
        }

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        public void ShowMessage(string message, Action callback)
        {
            KOSprite.enabled = false;
            Message.enabled = true;
            Show();
            StartCoroutine(ShowAndHide(message, callback));
        }

        public void ShowKO(Action callback)
        {
            KOSprite.enabled = true;
            Message.enabled = false;
            Show();
            // The KO path still runs ShowAndHide with a nine-character text, so it holds for 0.5 +
            // 9 * 0.015 = 0.635 seconds.
            StartCoroutine(ShowAndHide("_________", callback));
        }

        IEnumerator ShowAndHide(string message, Action callback)
        {
            Message.text = message;
            yield return StartCoroutine(AnimatorHelper.PlayFromBegining(_animator, SHOW_HASH, null));
            // Hold time grows with text length: a 20-character message waits 0.5 + 20 * 0.015 =
            // 0.8 seconds.
            yield return new WaitForSeconds(0.5f + message.Length * 0.015f);
            yield return StartCoroutine(AnimatorHelper.PlayFromBegining(_animator, HIDE_HASH, null));
            if (callback != null)
            {
                callback();
            }
        }
    }
}
