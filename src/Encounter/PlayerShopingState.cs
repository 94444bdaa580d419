using System.Collections;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// Opens the battle shop, where the player spends diamonds, until the player leaves it.
    /// </summary>
    public class PlayerShopingState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            battle.PlayerStatusPowerups.Show();
            battle.OpponentStatusPowerups.Show();
            battle.PlayerStatusBar.Show();
            battle.Shop.Show();
            // Shown after the shop, as selecting the first item fills the shop's labels.
            battle.ShopItems.Show();
            // initial transition, we want to uncover screen
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            // The uncover is not awaited: the player may answer mid-transition.
            while (!battle.Shop.IsDone)
            {
                yield return null;
            }
            // transition
            Singleton<ScreenTransitionManager>.Instance.Cover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Covered)
            {
                yield return null;
            }
            battle.ShopItems.Hide();
            battle.Shop.Hide();
            battle.PlayerStatusBar.Hide();
        }
    }
}
