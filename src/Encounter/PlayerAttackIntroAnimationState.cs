/*
 * Presents the player's attack buildup. It shows the status panels, the player charging energy
 * with an aura sound and the player's dice results. Once the screen is uncovered, a timer fills
 * from zero to the player's total attack time over one second. After covering, the final timer
 * value is logged to the summary, the charging stops and everything shown is hidden.
 */
using System.Collections;
using RallaLia.Audio;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class PlayerAttackIntroAnimationState : IBattleState
    {
        /// <summary>
        /// Number of seconds the timer takes to fill.
        /// </summary>
        const float DURATION = 1.0f;

        public IEnumerator ExecuteCoroutine()
        {
			BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
			Visual.TimerElement timer = battle.Timer;
            // initial transition, we want to uncover screen
            battle.PlayerStatusPowerups.Show();
            battle.OpponentStatusPowerups.Show();
			battle.PlayerStatusBar.Show();
            battle.PlayerStatus.Show();
			battle.PlayerBehaviour.Show();
			battle.PlayerBehaviour.PlayChargingEnergy();
			battle.DiceThrowResults.Show(battle.PlayerTurnData.DiceThrowResults);
			timer.Show();
            Singleton<ScreenTransitionManager>.Instance.Uncover();
			Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_ENERGY_AURA);
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
			// Unlike the opponent's intro, the raw total is used with no attack-time modifier.
			float attackTime	= battle.PlayerTurnData.GetTotalAttackTime();
			timer.MaxValue = attackTime;
			float time = 0.0f;
			// time grows before the lerp, and Mathf.Lerp clamps t to 1, so Value ends exactly at
			// MaxValue. For example, with deltaTime 0.02, t runs 0.02, 0.04 and so on up to 1.
			while (time < DURATION)
			{
				yield return null;
				time += Time.deltaTime;
				timer.Value = Mathf.Lerp(0,timer.MaxValue, time / DURATION);
			}
			// transition
			Singleton<ScreenTransitionManager>.Instance.Cover();
			while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Covered)
			{
				yield return null;
			}
			// This logs timer.Value, which the loop has left at the total attack time.
			SingleSceneSingleton<BattleManager>.Instance.Summary.LogPlayerAttackAction(timer.Value);
			battle.DiceThrowResults.Hide();
            battle.PlayerBehaviour.StopChargingEnergy();
			battle.PlayerBehaviour.Hide();
            battle.PlayerStatus.Hide();
			battle.PlayerStatusBar.Hide();
			timer.Hide();
        }
    }
}
