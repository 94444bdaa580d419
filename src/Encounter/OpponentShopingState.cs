/*
 * Shows the opponent charging energy alongside the player's status bar and both powerup panels,
 * then uncovers the screen. It displays a localized message and broadcasts a modifier-list change.
 * After the message's callback fires, it covers the screen. Once covered, it stops the charging
 * and hides the opponent and the status bar.
 */
using RallaLia.Audio;
using System.Collections;
using SimpleMessageSystem;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    public class OpponentShopingState : IBattleState
    {
        public IEnumerator ExecuteCoroutine()
        {
			BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
		    battle.PlayerStatusPowerups.Show();
			battle.OpponentStatusPowerups.Show();
			battle.PlayerStatusBar.Show();
            battle.OpponentBehaviour.Show();
            battle.OpponentBehaviour.PlayChargingEnergy();
            Singleton<ScreenTransitionManager>.Instance.Uncover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Uncovered)
            {
                yield return null;
            }
            // The BattleInfo callback sets this flag when the message finishes.
            bool infoDone = false;
            battle.BattleInfo.ShowMessage(LocalizationManager.GetLocalizedString("TAP_THEM_ALL"), () => { infoDone = true; });
            SMS.SendMessage(MessageType.ModifiresListChanged);
            while (!infoDone)
            {
                yield return null;
            }
            // transition
            Singleton<ScreenTransitionManager>.Instance.Cover();
            while (Singleton<ScreenTransitionManager>.Instance.Phase != TransitionPhase.Covered)
            {
                yield return null;
            }
			battle.OpponentBehaviour.StopChargingEnergy();
			battle.OpponentBehaviour.Hide();
			battle.PlayerStatusBar.Hide();
        }
    }
}
