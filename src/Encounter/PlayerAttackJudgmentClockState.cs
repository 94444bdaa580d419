using System.Collections;
using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// The player's counterpart of OpponentAttackJudgmentClockState: a judgment clock attack test,
    /// whose bonus hits give the diamonds. The clock itself scores the hits.
    /// </summary>
    public class PlayerAttackJudgmentClockState : JudgmentClockBaseState, IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            JudgmentClockData testData = CreateJudgmentClockData(battle.AttackTestSections, JudgmentClockData.TestType.Attack);
            battle.PlayerStatusPowerups.Show();
            battle.OpponentStatusPowerups.Show();
            battle.PlayerStatusBar.Show();
            battle.JudgmentClock.Show();
            // initial transition, we want to uncover screen
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
            // Started only on a visible screen, as the hand starts turning at once.
            battle.JudgmentClock.PerformTest(testData);
            while (!testData.TestDone)
            {
                yield return null;
            }
            // transition
            Singleton<ScreenTransitionManager>.Instance.Cover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Covered)
            {
                yield return null;
            }
            battle.JudgmentClock.Hide();
            battle.PlayerStatusBar.Hide();
        }
    }
}
