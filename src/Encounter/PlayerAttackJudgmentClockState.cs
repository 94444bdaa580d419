using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// The player's counterpart of OpponentAttackJudgmentClockState: a judgment clock attack test,
    /// whose bonus hits give the diamonds.
    /// </summary>
    public class PlayerAttackJudgmentClockState : PlayerJudgmentClockState
    {
        protected override JudgmentClockData.TestType Type
        {
            get { return JudgmentClockData.TestType.Attack; }
        }

        protected override HitSectionData[] GetSections(BattleManager battle)
        {
            return battle.AttackTestSections;
        }
    }
}
