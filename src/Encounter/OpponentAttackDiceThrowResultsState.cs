/*
 * Rolls the opponent's dice through its turn data and ends in the same frame without yielding.
 */
using System.Collections;
using RallaLia.Audio;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentAttackDiceThrowResultsState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
            SingleSceneSingleton<BattleManager>.Instance.OpponentTurnData.RollDices();
            yield break;
        }
    }
}
