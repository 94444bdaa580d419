/*
 * Resolves the opponent's defense clock without input. It raises DefenseChance by a random share
 * of its remaining gap to 1, then rolls six diamond chances.
 */
using System.Collections;
using RallaLia.Audio;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentDefenseJudgmentClockState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
			var opponentTurnData = SingleSceneSingleton<BattleManager>.Instance.OpponentTurnData;
            // For example, DefenseChance 0.4 with Random.value 0.5 gives 0.4 + 0.6 × 0.5 = 0.7. A
            // value starting at or below 1 stays between its old value and 1.
            opponentTurnData.Statistics.DefenseChance += (1 - opponentTurnData.Statistics.DefenseChance) * Random.value;
            for (int i = 0; i < 6; i++)
            {
                // Roll i uses the base chance times (1 + modifier)^i, so the later rolls get
                // likelier when the modifier is positive.
                if (Random.value < SingleSceneSingleton<BattleManager>.Instance.OpponentTurnData.Statistics.ChanceToGetDiamond * Mathf.Pow(1f + Singleton<GameManager>.Instance.GetOpponentChanceToGetDiamondsModifire(), i))
                {
                    SingleSceneSingleton<BattleManager>.Instance.Summary.LogOpponentGetPantsu();
                    SingleSceneSingleton<BattleManager>.Instance.OpponentTurnData.Diamonds++;
                }
            }
            yield break;
        }
    }
}
