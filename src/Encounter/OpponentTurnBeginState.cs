/*
 * Marks the start of the opponent's turn and ends immediately without doing anything.
 */
using System.Collections;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentTurnBeginState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
            yield break;
        }
    }
}
