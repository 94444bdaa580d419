/*
 * Runs the player's dice-roll screen. It rolls the player's dice, checks the all-ones and
 * all-sixes achievements, sets a cap on rerolls and waits for the Go button. Tapping a die opens a
 * desired-value picker for it. A die counts as marked for redraw when its Value differs from its
 * DesiredValue. Each pick refreshes the marked count and the predicted attack time. The UI hooks
 * are wired on the first run and reused by the same instance on later turns.
 */
using RallaLia.DiceBreaker.Core;
using System.Collections;
using System;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using RallaLia.Audio;

namespace RallaLia.DiceBreaker.Encounter
{
    public class PlayerAttackDiceThrowResultsState : IBattleState
    {
        /// <summary>
        /// The most dice that may have a desired value differing from the rolled one. It is
        /// recomputed for every roll.
        /// </summary>
        private int _maxToRedraw;

        /// <summary>
        /// The Go button sets this flag; the coroutine resets it at each start and then polls it.
        /// </summary>
        private bool _isDone;

        public PlayerAttackDiceThrowResultsState()
        { }

        /// <summary>
        /// Hooks the Go button, the desired-value picker and every dice widget to this instance.
        /// Calling it more than once would add the Go listener a second time, so ExecuteCoroutine
        /// runs it only while _isInitialized is false.
        /// </summary>
        public void Initialize()
        {
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            var controlsUi = battle.DiceThrowResultsControls;
            controlsUi.GoButton.onClick.AddListener(OnGoButtonClick);
            battle.DiceDesiredValue.OnSelected += OnDesiredValueSelected;
            var results = battle.PlayerDiceThrowResults;
            for (int i = 0; i < results.DiceWidgets.Length; i++)
            {
                results.DiceWidgets[i].OnClick = OnDiceClick;
            }
            _isInitialized = true;
        }

        private void OnGoButtonClick()
        {
            SoundManager.PlayButtonClick();
            _isDone = true;
        }

        /// <summary>
        /// Any pick can change the marked count or the predicted time, so the whole UI is
        /// refreshed.
        /// </summary>
        private void OnDesiredValueSelected(DiceRoll obj)
        {
            UpdateUI();
        }

        private void OnDiceClick(DiceRoll d)
        {
            int toRedrawCount = CountRedrawed();

            // A die opens when fewer dice than the cap are marked, or when the die itself is
            // already marked so it can be changed back. For example, with a cap of 2 and 2 dice
            // marked, only marked dice respond.
            if (toRedrawCount < _maxToRedraw || d.Value != d.DesiredValue)
            {
                var desiredValueControl = SingleSceneSingleton<BattleManager>.Instance.DiceDesiredValue;
                SoundManager.PlayButtonClick();
                desiredValueControl.Show(d);
            }
        }

        /// <summary>
        /// Counts the player's dice whose Value differs from their DesiredValue. When every die is
        /// kept as rolled, it returns 0.
        /// </summary>
        private int CountRedrawed()
        {
            int howMuchToRedraw = 0;
            foreach (DiceRoll roll in SingleSceneSingleton<BattleManager>.Instance.PlayerTurnData.DiceThrowResults)
            {
                howMuchToRedraw += roll.Value != roll.DesiredValue ? 1 : 0;
            }
            return howMuchToRedraw;
        }

        private void UpdateUI()
        {
            var controlsUi = SingleSceneSingleton<BattleManager>.Instance.DiceThrowResultsControls;
            controlsUi.ToRollText.text = CountRedrawed() + " / " + _maxToRedraw;
            // The predicted attack time is divided by 10 before formatting, so 45 is shown as 4.5
            // in the localized time format.
            controlsUi.TotalTimeText.text = String.Format(LocalizationManager.GetLocalizedString("TIME_FORMAT"), SingleSceneSingleton<BattleManager>.Instance.PlayerTurnData.GetPredictedAttackTime() / 10f);
        }

        private bool _isInitialized;

        public IEnumerator ExecuteCoroutine()
        {
            if (!_isInitialized)
            {
                Initialize();
            }
            // This is reset at the start of every run because the same instance serves every turn.
            _isDone = false;
            BattleManager battle = SingleSceneSingleton<BattleManager>.Instance;
            battle.PlayerStatusBar.Show();
            // initial transitioning, we want to uncover screen
            battle.PlayerStatusPowerups.Show();
			battle.OpponentStatusPowerups.Show();
			// roll
			battle.PlayerTurnData.RollDices();
            UnlockAchivments(battle.PlayerTurnData.DiceThrowResults);
            // The cap comes from this roll, so it is fixed before the player marks any die.
            _maxToRedraw = DiceBreakerRules.MaxDicesToRedraw(battle.PlayerTurnData.DiceThrowResults);
            battle.PlayerDiceThrowResults.Show(battle.PlayerTurnData.DiceThrowResults);
            battle.DiceThrowResultsControls.Show();
            // This fills the counter and time texts before the screen is revealed.
            UpdateUI();
            Singleton<SoundManager>.Instance.PlaySFX(SingleSceneSingleton<BattleFxManager>.Instance.CLIP_DICE_FALL);
            // There is no wait for Uncovered here; only the Go press ends the wait below.
            Singleton<ScreenTransitionManager>.Instance.Uncover();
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
            battle.PlayerStatusBar.Hide();
            battle.PlayerDiceThrowResults.Hide();
            battle.DiceThrowResultsControls.Hide();
        }

        /// <summary>
        /// Each check returns early on the first die that breaks its pattern, so the two never
        /// interfere.
        /// </summary>
        private void UnlockAchivments(DiceRoll[] diceRoll)
        {
            UnlockLoserAchivments(diceRoll);
            UnlockLuckyAchivments(diceRoll);
        }

        /// <summary>
        /// Returns at the first die that is not One. Only an all-ones roll reaches the report,
        /// which also happens for an empty array, and it reports only for a signed-in local user.
        /// </summary>
        private static void UnlockLoserAchivments(DiceRoll[] diceRoll)
        {
            for (int i = 0; i < diceRoll.Length; i++)
            {
                if (diceRoll[i].Value != DiceValue.One)
                {
                    return;
                }
            }
            if (Social.localUser.authenticated)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_LOSER", 100.0f, success => { });
            }
        }

        /// <summary>
        /// Returns at the first die that is not Six. Only an all-sixes roll, or an empty array,
        /// reaches the report, and only for a signed-in local user.
        /// </summary>
        private static void UnlockLuckyAchivments(DiceRoll[] diceRoll)
        {
            for (int i = 0; i < diceRoll.Length; i++)
            {
                if (diceRoll[i].Value != DiceValue.Six)
                {
                    return;
                }
            }

            if (Social.localUser.authenticated)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_LUCKY", 100.0f, success => { });
            }
        }
    }
}
