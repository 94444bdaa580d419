using System.Collections;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// Runs the player's attack on the opponent's defence minigame with the opponent visible and
    /// the special attack button offered; the mirror of OpponentAttackState.
    /// </summary>
    public class PlayerAttackState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            // initial transition, we want to uncover screen
            battle.PlayerStatusPowerups.Show();
            battle.OpponentStatusPowerups.Show();
            battle.PlayerStatusBar.Show();
            battle.OpponentBehaviour.Show();
            battle.Timer.Show();
            battle.OpponentStatus.Show();
            battle.HitSpeedCounter.Show();
            var opponentDefense = battle.OpponentBehaviour.Defense;
            opponentDefense.Setup();
            // Waits one frame after Setup before uncovering.
            yield return null;
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
            // The defence hides the button again when it ends.
            if (battle.PlayerTurnData.NumberOfSpecialAttacks > 0)
            {
                battle.BtnUseSpecialAttack.Show();
            }
            bool done = false;
            opponentDefense.Play(() => { done = true; });
            while (!done)
            {
                yield return null;
            }
            // transition
            Singleton<ScreenTransitionManager>.Instance.Cover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Covered)
            {
                yield return null;
            }
            // Cleanup runs only once the screen is covered, so the teardown is never seen.
            opponentDefense.Cleanup();

            battle.Timer.Hide();
            battle.OpponentStatus.Hide();
            battle.HitSpeedCounter.Hide();
            battle.PlayerStatusBar.Hide();
            battle.OpponentBehaviour.Hide();
        }
    }
}
