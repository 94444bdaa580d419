/*
 * Shows the opponent's dice-throw animation with its sound and uncovers the screen. It holds for a
 * tenth of a second after the uncover finishes, then covers the screen and hides the animation
 * once fully covered.
 */
using System.Collections;
using RallaLia.Audio;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentAttackDiceThrowAnimationState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
			BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            battle.OpponentDiceThrowAnimation.Show();
            Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_DICE_THROW);
            // initial transition, we want to uncover screen
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
            // The hold starts only after Uncovered, so the time on screen is the transition time
            // plus 0.1 s.
            yield return new WaitForSeconds(0.1f);
            // transition
            Singleton<ScreenTransitionManager>.Instance.Cover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Covered)
            {
                yield return null;
            }
            battle.OpponentDiceThrowAnimation.Hide();
        }
    }
}
