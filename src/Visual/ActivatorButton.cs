/*
 * Base for buttons that start deactivated, hook their click and message listeners when the element
 * initializes, and remove those listeners on destroy. Showing one fills the progress image,
 * refreshes its contents with no message, then runs the normal show animation.
 */
using System;
using System.Collections.Generic;
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.UI;


namespace RallaLia.DiceBreaker.Visual
{
    public abstract class ActivatorButton : AnimableVisualElement
    {
        public Image Progress;
        public Button Button;

        /// <summary>
        /// Ids of message listeners; subclasses add to it when registering so that
        /// UnregisterListners removes each one.
        /// </summary>
        protected List<uint> _listners = new List<uint>(3);

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        protected virtual void RegisterListners()
        {
        }

        protected virtual void UnregisterListners()
        {
            for (int i = 0; i < _listners.Count; i++)
            {
                SimpleMessageSystem.SMS.RemoveListner(_listners[i]);
            }
        }

        protected override void InitializeOnAwake()
        {
            base.InitializeOnAwake();

            Button.onClick.AddListener(OnButtonClick);
            RegisterListners();
        }

        public void OnDestroy()
        {
            UnregisterListners();
        }

        public override void Show(Action callback = null)
        {
            Progress.fillAmount = 1f;
            Refresh(null);
            base.Show(callback);
        }

        protected abstract void Refresh(SimpleMessageSystem.Message m);
        protected abstract void OnButtonClick();
    }
}
