/*
 * Runs the battle's opening as a coroutine. It uncovers the screen and waits for the transition to
 * report Uncovered, then shows the opponent and plays its intro, waiting while the cinematic runs.
 * Finally it covers the screen again and hides the opponent once the cover is complete.
 */
using System.Collections;
using RallaLia.Audio;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class BeginingOfBattleState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            // initial transition,
            // we want to uncover screen
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
            battle.OpponentBehaviour.Show();
            battle.OpponentBehaviour.PlayBattleIntro();
            // This gives the intro a frame to start before IsPlayingCinematic is first polled.
            yield return null;
            while (battle.OpponentBehaviour.IsPlayingCinematic)
            {
                yield return null;
            }
            Singleton<ScreenTransitionManager>.Instance.Cover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Covered)
            {
                yield return null;
            }
            battle.OpponentBehaviour.Hide();
        }
    }
}
