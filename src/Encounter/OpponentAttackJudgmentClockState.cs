/*
 * Resolves the opponent's attack-side clock without input by rolling three chances for the
 * opponent to gain a diamond. Each success is logged to the summary and adds one diamond.
 */
using RallaLia.DiceBreaker.Core;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentAttackJudgmentClockState : IBattleState
    {
        public System.Collections.IEnumerator ExecuteCoroutine()
        {
            for (int i = 0; i < 3; i++)
            {
                // The chance for roll i is ChanceToGetDiamond × (1 + modifier)^i. For example, a
                // base of 0.2 with modifier 0.5 gives 0.2, 0.3 and then 0.45.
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
