/*
 * Base component for an opponent avatar. On awake it creates a StandardAi and takes the attack and
 * defense components from the same GameObject, unless a subclass has already set them. It
 * subscribes to opponent life changes to refresh damage indicators and keeps the listener ids so
 * OnDestroy can unsubscribe. The avatar starts hidden, and Show and Hide only toggle TargetAvatar
 * before running the optional callback.
 */
using System;
using System.Collections.Generic;
using RallaLia.DiceBreaker.Battle.Event;
using RallaLia.DiceBreaker.Core;
using SimpleMessageSystem;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
	public class OpponentBehaviour : AvatarBaseBehaviour
	{
		public ICharacterAi Ai;

		/// <summary>
		/// Holds the ids returned by SMS.AddListner, which are needed to remove the same
		/// subscriptions later.
		/// </summary>
		protected List<uint> _listners = new List<uint>(10);

		public OpponentAttack Attack
		{
			get;
			protected set;
		}

		public OpponentDefense Defense
		{
			get;
			protected set;
		}

		public override bool StartAsDeactivated
		{
			get
			{
				return false;
			}
		}

		public virtual void PrepareAttack()
		{
		}

		/// <summary>
		/// The AI is created before the attack and defense are initialised, and the listeners are
		/// registered last.
		/// </summary>
		protected override void InitializeOnAwake()
		{
			base.InitializeOnAwake();
			Ai = new StandardAi();
			InitializeAttack();
			InitializeDefense();
			RegisterListners();
		}

		protected virtual void InitializeDefense()
		{
			// A subclass that assigns Defense itself, or overrides this, skips the GetComponent
			// lookup.
			if(!Defense)
			{
				Defense = GetComponent<OpponentDefense>();
				Defense.Initialize(this);
			}
		}

		protected virtual void InitializeAttack()
		{
			if(!Attack)
			{
				Attack = GetComponent<OpponentAttack>();
				Attack.Initialize(this);
			}
		}

		public virtual void OnDestroy()
		{
			UnregisterListners();
		}

		protected void UnregisterListners()
		{
			for(int i = 0; i < _listners.Count; i++)
			{
				SMS.RemoveListner(_listners[i]);
			}
		}

		protected virtual void RegisterListners()
		{
			// Each change in the opponent's life count redraws the damage indicators from the
			// battle's current opponent data.
			_listners.Add(SMS.AddListner(delegate
			{
				RefreshDamageIndicators(SingleSceneSingleton<BattleManager>.Instance.OpponentTurnData);
			}, MessageType.OpponentLifesNumberChanged, false));
		}

		public override void Awake()
		{
			base.Awake();
			// Opponents begin hidden right after base initialisation and must be shown explicitly.
			Hide();
		}

		public override void Show(Action callback = null)
		{
			TargetAvatar.SetActive(true);
			if(callback != null)
			{
				callback();
			}
		}

		public override void Hide(Action callback = null)
		{
			TargetAvatar.SetActive(false);
			if(callback != null)
			{
				callback();
			}
		}
	}
}
