using System.Collections;
using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// A judgment clock test of the player's on the battle's clock, with the player's clock
    /// modifiers applied; the clock itself scores the hits and gives the bonus diamonds.
    /// </summary>
    public abstract class PlayerJudgmentClockState : JudgmentClockBaseState, IBattleState
    {
        protected abstract JudgmentClockData.TestType Type { get; }

        protected abstract HitSectionData[] GetSections(BattleManager battle);

        protected virtual void OnTestDone(BattleManager battle, JudgmentClockData testData)
        {
        }

        public IEnumerator ExecuteCoroutine()
        {
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            JudgmentClockData testData = CreateJudgmentClockData(GetSections(battle), Type);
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
            OnTestDone(battle, testData);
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
