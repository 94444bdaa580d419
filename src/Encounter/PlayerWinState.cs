using System.Collections;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// Player win state yields one frame and does nothing more, as OpponentWinState.
    /// </summary>
    public class PlayerWinState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
            yield return null;
        }
    }
}
