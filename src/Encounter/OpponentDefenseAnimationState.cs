/*
 * Plays the opponent's defense announcement. It shows the opponent and both powerup panels and
 * uncovers the screen, then starts the Defend action-info animation, broadcasts a modifier-list
 * change and plays the defense message sound. When the animation's callback fires, it covers the
 * screen. Once covered, it logs the defense action to the battle summary and hides the opponent.
 */
using System.Collections;
using RallaLia.Audio;
using UnityEngine;
using RallaLia.DiceBreaker.Core;
using SimpleMessageSystem;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentDefenseAnimationState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
			BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            battle.OpponentBehaviour.Show();
            battle.PlayerStatusPowerups.Show();
			battle.OpponentStatusPowerups.Show();
            // initial transition, we want to uncover screen
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
            // The ShowAndAnimate callback flips this flag, and the wait below ends on it.
            bool done = false;
            battle.OpponentTurnActionInfo.ShowAndAnimate(BattleAction.Defend, () => { done = true; });
            SMS.SendMessage(MessageType.ModifiresListChanged);
            Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_DEFEENSE_MESSAGE);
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
            // The defense is logged only after the cover completes, after the announcement has
            // fully played.
            SingleSceneSingleton<BattleManager>.Instance.Summary.LogOpponentDefenseAction();
            battle.OpponentBehaviour.Hide();
        }
    }
}
