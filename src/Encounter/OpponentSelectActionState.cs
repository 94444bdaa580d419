/*
 * Lets the opponent's AI choose its action from both sides' turn data, then yields a single frame
 * before the state ends.
 */
using System.Collections;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentSelectActionState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            battle.OpponentBehaviour.Ai.OnActionSelection(battle.OpponentTurnData, battle.PlayerTurnData);
            yield return null;
        }
    }
}
