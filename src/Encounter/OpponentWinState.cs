/*
 * Waits one frame and ends, taking no other action.
 */
using System.Collections;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentWinState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
            yield return null;
        }
    }
}
