/*
 * Presents the opponent's attack buildup. The opponent prepares its attack and charges energy,
 * while the status panels and the opponent's dice results appear. Once the screen is uncovered, a
 * timer fills from zero to the opponent's attack time over two seconds. After covering, the timer
 * value it reached is logged to the battle summary, and everything shown is hidden again.
 */
using System.Collections;
using RallaLia.Audio;
using RallaLia.DiceBreaker.Core;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentAttackIntroAnimationState : IBattleState
    {
        /// <summary>
        /// Number of seconds the timer takes to fill.
        /// </summary>
        const float DURATION = 2.0f;

        public IEnumerator ExecuteCoroutine()
        {
			BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
			Visual.TimerElement timer = battle.Timer;
			battle.OpponentBehaviour.PrepareAttack();
            // initial transition, we want to uncover screen
            battle.PlayerStatusPowerups.Show();
            battle.OpponentStatusPowerups.Show();
			battle.PlayerStatusBar.Show();
            battle.OpponentStatus.Show();
			battle.OpponentBehaviour.Show();
			battle.OpponentBehaviour.PlayChargingEnergy();
			battle.DiceThrowResults.Show(battle.OpponentTurnData.DiceThrowResults, false);
			timer.Show();
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
			// The maximum is the opponent's total attack time passed through its attack's time
			// modifier.
			timer.MaxValue = battle.OpponentBehaviour.Attack.AttackTimeModificator(battle.OpponentTurnData.GetTotalAttackTime());
			float time = 0.0f;
			// time grows before the lerp, so the last pass can overshoot DURATION; Mathf.Lerp
			// clamps t to 1, so Value ends at exactly MaxValue. For example, with deltaTime 0.016,
			// t runs 0.008, 0.016 and so on up to 1.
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
            // This logs timer.Value, which the loop has left at MaxValue.
            SingleSceneSingleton<BattleManager>.Instance.Summary.LogOpponentAttackAction(timer.Value);
			battle.DiceThrowResults.Hide();
            battle.PlayerStatusBar.Hide();
            battle.OpponentStatus.Hide();
			battle.OpponentBehaviour.Hide();
			battle.OpponentBehaviour.StopChargingEnergy();
			timer.Hide();
		}
    }
}
