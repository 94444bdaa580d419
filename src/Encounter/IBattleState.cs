using System.Collections;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// One step of the battle, run by BattleManager as a coroutine; the next step starts when it
    /// ends.
    /// </summary>
    public interface IBattleState
    {
        IEnumerator ExecuteCoroutine();
    }
}
