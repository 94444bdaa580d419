using System.Collections;
using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// The player's defence: a judgment clock test whose share of sections hit moves DefenseChance
    /// that share of the way toward 1 for the rest of the round, as the opponent's random draw
    /// does.
    /// </summary>
    public class PlayerDefenseJudgmentClockState : JudgmentClockBaseState, IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            JudgmentClockData testData = CreateJudgmentClockData(battle.DefenseTestSections, JudgmentClockData.TestType.Defens);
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
            battle.PlayerTurnData.Statistics.DefenseChance += (1f - battle.PlayerTurnData.Statistics.DefenseChance) * testData.Result;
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
