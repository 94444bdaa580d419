/*
 * Plays the opponent's attack announcement. It shows the opponent and both powerup panels,
 * uncovers the screen and waits for it to finish. It then starts the attack action-info animation,
 * broadcasts a modifier-list change and plays the attack message sound. Once the animation's
 * callback fires, it covers the screen and hides the opponent only after the cover completes.
 */
using System.Collections;
using RallaLia.Audio;
using UnityEngine;
using SimpleMessageSystem;
using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentAttackAnimationState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
			BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            battle.OpponentBehaviour.Show();
            // initial transition, we want to uncover screen
            battle.PlayerStatusPowerups.Show();
			battle.OpponentStatusPowerups.Show();
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
            // The ShowAndAnimate completion callback sets this flag, and the loop below polls it
            // once per frame.
            bool done = false;
            battle.OpponentTurnActionInfo
                .ShowAndAnimate(BattleAction.Attack, () => { done = true; });
            SMS.SendMessage(MessageType.ModifiresListChanged);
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
            // Hiding waits for Covered so the opponent does not vanish in view.
            battle.OpponentBehaviour.Hide();
        }
    }
}
