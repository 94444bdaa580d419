/*
 * Each time the attached Button is clicked, this plays the click sound and stores
 * BattleAction.Defend as the player's action in BattleManager's PlayerTurnData.
 */
using System;
using RallaLia.DiceBreaker.Core;
using SimpleMessageSystem;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
	public class ButtonSelectDefens : VisualElement 
	{
		private Button _button;

		public ButtonSelectDefens() : base () {}

		protected override void InitializeOnAwake()
		{
			base.InitializeOnAwake();
			// This needs a Button on this GameObject; without one, _button is null and the
			// listener setup throws.
			_button = GetComponent<Button>();
			_button.onClick.AddListener(() => {
				SoundManager.PlayButtonClick();
				BattleManager.Instance.PlayerTurnData.Action = BattleAction.Defend;
			});
		}
		public override bool StartAsDeactivated {
			get {
				return true;
			}
		}
	}
}
