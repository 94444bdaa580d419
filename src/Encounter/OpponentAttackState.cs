/*
 * Runs the opponent's attack phase with the player on screen. It shows the player-side UI, sets up
 * the opponent's attack and uncovers the screen. It offers the potion and shield buttons only when
 * the player holds some, then plays the attack until its callback fires. The buttons are hidden
 * before covering, and the attack is cleaned up and the remaining UI hidden once the screen is
 * covered.
 */
using System.Collections;

using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;

using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentAttackState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
			BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
			// initial transition, we want to uncover screen
			battle.PlayerStatusPowerups.Show();
			battle.OpponentStatusPowerups.Show();
			battle.PlayerStatusBar.Show();
			battle.PlayerBehaviour.Show();
            battle.Timer.Show();
			battle.PlayerStatus.Show();
			battle.HitSpeedCounter.Show();
			var opponentAttack = battle.OpponentBehaviour.Attack;
			opponentAttack.Setup();
            // One frame passes after Setup before the uncover begins.
            yield return null;
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
			// Each button appears only when its count is above zero.
			if (battle.PlayerTurnData.NumberOfPotions > 0)
			{
				battle.BtnUsePotion.Show();
			}
			if (battle.PlayerTurnData.NumberOfShields > 0)
			{
				battle.BtnUseShield.Show();
			}
			bool done = false;
            opponentAttack.Play(() => { done = true; });
            while (!done)
            {
                yield return null;
            }
			battle.BtnUsePotion.Hide();
			battle.BtnUseShield.Hide();
			// transition
			Singleton<ScreenTransitionManager>.Instance.Cover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Covered)
            {
                yield return null;
            }
            // Cleanup runs after Covered, so its effects are not visible.
            opponentAttack.Cleanup();

			battle.Timer.Hide();
            battle.PlayerStatus.Hide();
			battle.HitSpeedCounter.Hide();
			battle.PlayerStatusBar.Hide();
			battle.PlayerBehaviour.Hide();
        }

    }
}
