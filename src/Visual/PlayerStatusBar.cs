/*
 * Keeps the player's potion, shield, special attack and diamond counts shown as text. Each handler
 * ignores its message and reads the current value from BattleManager.Instance.PlayerTurnData. The
 * same handlers therefore serve both the listeners added in Start and the refresh Show does before
 * appearing. The listener IDs are kept so OnDestroy can remove exactly those four.
 */
using System;
using SimpleMessageSystem;
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual 
{
	public class PlayerStatusBar : VisualElement
	{
		private uint _listnerOnPotionsNumberChangedId, _listnerOnShieldsNumberChangedId, _listnerOnSpecialAttacksNumberChangedId, _listnerOnDiamondsNumberChangedId;

		public RawImage PotionsImage;
		public RawImage ShieldsImage;
		public RawImage AttacksImage;
		public RawImage DiamondsImage;

		public Text PotionsLabel;
		public Text ShieldsLabel;
		public Text AttacksLabel;
		public Text DiamondsLabel;

		public PlayerStatusBar() : base () {}

		public override bool StartAsDeactivated {
			get {
				return true;
			}
		}

		public override void Show (Action callback = null)
		{
			// The handlers never read their message, so null is accepted; this brings all four
			// labels up to date before the bar becomes visible.
			OnPotionsNumberChanged(null);
			OnShieldsNumberChanged(null);
			OnSpecialAttacksNumberChanged(null);
			OnDiamondsNumberChanged(null);
			
			base.Show(callback);
		}

		private void OnPotionsNumberChanged(Message m)
		{
			PotionsLabel.text = BattleManager.Instance.PlayerTurnData.NumberOfPotions.ToString();
		}

		private void OnShieldsNumberChanged(Message m)
		{
			ShieldsLabel.text = BattleManager.Instance.PlayerTurnData.NumberOfShields.ToString();
		}

		private void OnSpecialAttacksNumberChanged(Message m)
		{	
			AttacksLabel.text = BattleManager.Instance.PlayerTurnData.NumberOfSpecialAttacks.ToString();
		}

		private void OnDiamondsNumberChanged(Message m)
		{	
			DiamondsLabel.text = BattleManager.Instance.PlayerTurnData.Diamonds.ToString();
		}

		public void Start()
		{
			_listnerOnPotionsNumberChangedId = SMS.AddListner(OnPotionsNumberChanged, MessageType.PotionsNumberChanged, false);
			_listnerOnShieldsNumberChangedId = SMS.AddListner(OnShieldsNumberChanged, MessageType.ShieldsNumberChanged, false);
			_listnerOnSpecialAttacksNumberChangedId = SMS.AddListner(OnSpecialAttacksNumberChanged, MessageType.SpecialAttacksNumberChanged, false);
			// DiamondsNumberChanged is also sent by JudgmentClock after a bonus hit adds diamonds.
			_listnerOnDiamondsNumberChangedId = SMS.AddListner(OnDiamondsNumberChanged, MessageType.DiamondsNumberChanged, false);
		}

		public void OnDestroy()
		{
			SMS.RemoveListner(_listnerOnPotionsNumberChangedId);
			SMS.RemoveListner(_listnerOnShieldsNumberChangedId);
			SMS.RemoveListner(_listnerOnSpecialAttacksNumberChangedId);
			SMS.RemoveListner(_listnerOnDiamondsNumberChangedId);
		}
	}
}
