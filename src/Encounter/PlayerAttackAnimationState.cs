/*
 * Plays the player's attack announcement. It shows the player with the intro and both powerup
 * panels, then uncovers the screen. It runs the Attack action-info animation with its message
 * sound until the callback fires. It then covers the screen and hides the player once the cover
 * completes.
 */
using System.Collections;
using RallaLia.Audio;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class PlayerAttackAnimationState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
			BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
			battle.PlayerBehaviour.Show();
            // initial transition, we want to uncover screen
            battle.PlayerStatusPowerups.Show();
			battle.OpponentStatusPowerups.Show();
            battle.PlayerBehaviour.PlayBattleIntro();
			Singleton<ScreenTransitionManager>.Instance.Uncover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
            // The ShowAndAnimate completion callback sets this flag, and the loop below polls it
            // each frame.
            bool done = false;
            battle.PlayerTurnActionInfo.ShowAndAnimate(BattleAction.Attack, () => { done = true; });
            Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_ATTACK_MESSAGE);
            while (!done)
            {
                yield return null;
            }
            // transition
            Singleton<ScreenTransitionManager>.Instance.Cover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Covered)
            {
                yield return null;
            }
			// Hidden only after Covered, so the change is not seen.
			battle.PlayerBehaviour.Hide();
        }
    }
}
