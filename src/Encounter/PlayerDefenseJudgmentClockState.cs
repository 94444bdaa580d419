using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// The player's defence: a judgment clock test whose share of sections hit moves DefenseChance
    /// that share of the way toward 1 for the rest of the round, as the opponent's random draw
    /// does.
    /// </summary>
    public class PlayerDefenseJudgmentClockState : PlayerJudgmentClockState
    {
        protected override JudgmentClockData.TestType Type
        {
            get { return JudgmentClockData.TestType.Defens; }
        }

        protected override HitSectionData[] GetSections(BattleManager battle)
        {
            return battle.DefenseTestSections;
        }

        protected override void OnTestDone(BattleManager battle, JudgmentClockData testData)
        {
            battle.PlayerTurnData.Statistics.DefenseChance += (1f - battle.PlayerTurnData.Statistics.DefenseChance) * testData.Result;
        }
    }
}
