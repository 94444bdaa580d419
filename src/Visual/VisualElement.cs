using System;
using System.Collections;
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// A widget, and the base of the widgets: Show and Hide turn the object on and off and then
    /// call back. A widget that starts deactivated turns itself off at the end of its first frame.
    /// </summary>
    public class VisualElement : MonoBehaviour
    {
        public VisualElement()
        {
        }

        public virtual bool StartAsDeactivated
        {
            get
            {
                return false;
            }
        }

        public virtual void Awake()
        {
            InitializeOnAwake();
            if (StartAsDeactivated)
            {
                StartCoroutine(DeactivateMeLater());
            }
        }

        protected virtual void InitializeOnAwake()
        {
        }

        protected virtual IEnumerator DeactivateMeLater()
        {
            yield return new WaitForEndOfFrame();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Called once the managers it reads are ready.
        /// </summary>
        public virtual void Initialize()
        {
        }

        public virtual void Show(Action callback = null)
        {
            gameObject.SetActive(true);
            if (callback != null)
            {
                callback();
            }
        }

        public virtual void Hide(Action callback = null)
        {
            gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
