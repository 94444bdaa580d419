/*
 * Drives the potion button, which is interactable only while the player has potions and no
 * Harmonizer modifier. Its Progress fill doubles as a cooldown gauge that must be full before a
 * click uses a potion.
 */
using System;
using System.Collections;
using RallaLia.DiceBreaker.Core;
using SimpleMessageSystem;
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual 
{
    public class PotionActivatorButton : ActivatorButton
    {
        public PotionActivatorButton() : base() {}

        protected override void Refresh (Message m)
        {
            var battle = BattleManager.Instance;

            if (battle.PlayerTurnData.NumberOfPotions > 0 && !battle.PlayerTurnData.HasModifireOfType<HarmonizerModifire>()) {
                Button.interactable = true;
            }
            else {
                Button.interactable = false;
                Progress.fillAmount = 0f;
            }
        }

		protected override void OnButtonClick () 
		{
			// A click while the gauge is still refilling does nothing.
			if (Progress.fillAmount >= 1f) {
                Progress.fillAmount = 0f;
                BattleManager.Instance.ActivatePotionOnPlayer();
                StartCoroutine(DelayActivation());
            }
		}

        private IEnumerator DelayActivation()
        {
            var battle = BattleManager.Instance;
            float originalDuration = battle.PlayerTurnData.Statistics.PotionDelay;
            float duration = originalDuration;
            yield return null;
            // For example, with PotionDelay 2 s, 0.5 s into the count the fill is 1 - 1.5/2 =
            // 0.25. The loop stops early if the potions run out.
            while (duration > 0f && battle.PlayerTurnData.NumberOfPotions > 0) {
                duration -= Time.deltaTime;
                Progress.fillAmount = Mathf.Max(1f - duration / originalDuration, 0f);
                yield return null;
            }
            Progress.fillAmount = 1f;
            // If no potions are left, Refresh disables the button and empties the gauge again.
            Refresh(null);
        }
    }
}
