using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// Offers the player attack, defence, shop or surrender and waits for a choice. The choice
    /// buttons set PlayerTurnData.Action themselves; a surrender ends the battle from its dialog.
    /// </summary>
    public class PlayerSelectActionState : IBattleState
    {
        private bool _isInitialized;

        private bool _isDone;

        /// <summary>
        /// Listens to the choice buttons once, after their own listeners, so the action is set when
        /// the choice is seen.
        /// </summary>
        public void Initialize()
        {
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            battle.BtnSelectAttack.GetComponent<Button>().onClick.AddListener(OnActionSelected);
            battle.BtnSelectDefens.GetComponent<Button>().onClick.AddListener(OnActionSelected);
            battle.BtnSelectShop.GetComponent<Button>().onClick.AddListener(OnActionSelected);
            _isInitialized = true;
        }

        private void OnActionSelected()
        {
            _isDone = true;
        }

        public IEnumerator ExecuteCoroutine()
        {
            if (!_isInitialized)
            {
                Initialize();
            }
            _isDone = false;
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            battle.PlayerStatusPowerups.Show();
            battle.OpponentStatusPowerups.Show();
            battle.PlayerStatusBar.Show();
            battle.BtnSelectAttack.Show();
            battle.BtnSelectDefens.Show();
            battle.BtnSelectShop.Show();
            battle.BtnSelectSurrender.Show();
            // initial transition, we want to uncover screen
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            // The uncover is not awaited: the player may answer mid-transition.
            while (!_isDone)
            {
                yield return null;
            }
            // transition
            Singleton<ScreenTransitionManager>.Instance.Cover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Covered)
            {
                yield return null;
            }
            battle.BtnSelectAttack.Hide();
            battle.BtnSelectDefens.Hide();
            battle.BtnSelectShop.Hide();
            battle.BtnSelectSurrender.Hide();
            battle.PlayerStatusBar.Hide();
        }
    }
}
