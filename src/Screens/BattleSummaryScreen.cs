/*
 * Shows a finished battle's cash and experience rewards and commits them to the player only when
 * OK is pressed. OnNavigateTo stores the BattleSummaryScreenContext that every handler reads,
 * wires both buttons, builds the level-up effect pool and then starts the experience count-up, so
 * the pool exists before the coroutine uses it. OnOkClick adds the rewards, reports achievements
 * and saves progress. It then goes to VideoAdScreen, or back if CashMultiplied is set. The
 * get-more button hands the same context to RewardVideoAdScreen and is hidden once cash is already
 * multiplied.
 */
namespace RallaLia.DiceBreaker.Screens {
using System.Collections;
using System;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen for showing a battle summary and rewards
/// </summary>
public class BattleSummaryScreen : GameScreen
{
    /// <summary>
    /// Set by an as-cast in OnNavigateTo and read without null checks, so a context of any other
    /// type makes the later reads throw.
    /// </summary>
    private BattleSummaryScreenContext _battleSummaryScreenContext;
    
    public GameObject LevelUpEffectPrefab;
    private ObjectPool<LevelUpEffect> _levelUpEffectsPool;

    public Text ExperienceLabel;
    public Text CashLabel;

    public Button GetMoreButton;
    public Button OkButton;
    
    /// <summary>
    /// Gets a value indicating whether this <see cref="RallaLia.DiceBreaker.Screens.BattleSummaryScreen"/> should be kept in the
    /// navigation history
    /// </summary>
    public override bool AddMeToNavigationHistory { get { return false; } }

    /// <summary>
    /// Called when the screen is being showed
    /// </summary>
    /// <param name="context">Screen context</param>
    public override void OnNavigateTo(object context)
    {
        base.OnNavigateTo(context);
        
        SoundManager.Instance.PlayMusic(MusicClips.INTRO);

        _battleSummaryScreenContext = context as BattleSummaryScreenContext;

        GetMoreButton.onClick.AddListener(OnGetMoreCashClik);
        OkButton.onClick.AddListener(OnOkClick);

		// The pool starts with 3 instances; CountExperience takes one each time the running total
		// crosses into a higher level.
		_levelUpEffectsPool = new ObjectPool<LevelUpEffect> (LevelUpEffectPrefab, 3);

        UpdateLabels();
        PrepareGetMoreCashButton();
    }

    /// <summary>
    /// Updates the game's display labels
    /// </summary>
    private void UpdateLabels()
    {
        // Shows the player's stored experience from before this battle, since the reward is only
        // added in OnOkClick.
        ExperienceLabel.text = GameManager.Instance.GetPlayer()
            .Experience.ToString();

        CashLabel.text = _battleSummaryScreenContext.Cash.ToString();

        StartCoroutine(CountExperience());
    }

    /// <summary>
    /// A coroutine made for counting how much experience has been collected
    /// </summary>
    /// <returns>A coroutine object</returns>
    private IEnumerator CountExperience()
    {
        // When cash is already multiplied, the label jumps straight to the final total with no
        // count-up and no level-up effects.
        if (_battleSummaryScreenContext.CashMultiplied)
        {
            long totalExp = GameManager.Instance.GetPlayer().Experience + _battleSummaryScreenContext.Experience;
            ExperienceLabel.text = totalExp.ToString();
        }
        else
        {
            yield return new WaitForSeconds(0.2f);

            int currentLevel = GameManager.Instance.GetPlayer().LevelIndex;
            // The step splits the reward into about 30 frames, e.g. 450 experience gives 15 per
            // frame; 20 experience gives 20/30 = 0, so Math.Max raises it to 1.
            long delta = Math.Max(1, _battleSummaryScreenContext.Experience / 30);

            long expCounter = 0;
            // The bound of Experience + delta allows one last pass that is clamped to the exact
            // total. For example, with 100 experience and a step of 3, the counter goes 99, then
            // 102, which is clamped to 100 and shown, then 105, which ends the loop.
            while (expCounter < _battleSummaryScreenContext.Experience + delta)
            {
                expCounter = Math.Min(expCounter, _battleSummaryScreenContext.Experience);

                long totalExp = GameManager.Instance.GetPlayer().Experience + expCounter;
                ExperienceLabel.text = totalExp.ToString();

                // Only one effect fires per step, even if a single step skips several levels,
                // because currentLevel jumps straight to the new index.
                if (GameManager.Instance.GetPlayerLevelIndex(totalExp) > currentLevel)
                {
                    currentLevel = GameManager.Instance.GetPlayerLevelIndex(totalExp);
                    _levelUpEffectsPool.GetInstance().gameObject.SetActive(true);
                    yield return new WaitForSeconds(0.2f);
                }

                yield return null;
                expCounter += delta;
            }
        }
    }
    
    /// <summary>
    /// Handles the ok button click
    /// </summary>
    private void OnOkClick()
    {
        // Both buttons are disabled first so that a second tap cannot add the reward twice.
        OkButton.interactable = false;
        GetMoreButton.interactable = false;

        SoundManager.PlayButtonClick();

        GameManager.Instance.GetPlayer().Cash += _battleSummaryScreenContext.Cash;
        GameManager.Instance.GetPlayer().Experience += _battleSummaryScreenContext.Experience;
        UnlockAchivments();
        GameManager.Instance.UpdateProgressAndSave(_battleSummaryScreenContext.Battle, _battleSummaryScreenContext.Status);

        // CashMultiplied alone chooses the exit: false opens VideoAdScreen with no context, and
        // true returns through the navigation history.
        bool videoAdShowed = _battleSummaryScreenContext.CashMultiplied;

        if (!videoAdShowed)
        {
            ScreensManager.Instance.NavigateTo(typeof(VideoAdScreen), null);
        }
        else
        {
            ScreensManager.Instance.NavigateBack();
        }
        
    }

    /// <summary>
    /// Unlocks a google play achivment if the conditions are meet
    /// </summary>
    private void UnlockAchivments()
    {
        var opponentId = _battleSummaryScreenContext.Battle.OpponentId;
        // Each listed opponent id reports one achievement at 100 percent, but only for an
        // authenticated local user, and the result callback ignores success. "02_0_03" also
        // requires GetOpponentStatus to return true, and any other id reports nothing.
        switch (opponentId)
        {
            case "00_0_05":
                if (Social.localUser.authenticated)
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_1", 100.0f, (success) => {});
                break;
            case "01_0_07":
                if (Social.localUser.authenticated)
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_2", 100.0f, (success) => {});
                break;
            case "02_0_08":
                if (Social.localUser.authenticated)
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_3", 100.0f, (success) => {});
                break;
            case "03_0_10":
                if (Social.localUser.authenticated)
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_4", 100.0f, (success) => {});
                break;
            case "04_0_10":
                if (Social.localUser.authenticated)
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5", 100.0f, (success) => {});
                break;
            case "05_0_12":
                if (Social.localUser.authenticated)
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_6", 100.0f, (success) => {});
                break;
            case "06_0_11":
                if (Social.localUser.authenticated)
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID_7", 100.0f, (success) => {});
                break;
            case "02_0_03":
                if (GameManager.Instance.GetOpponentStatus("02_0_03"))
                {
                    if (Social.localUser.authenticated)
                        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_8", 100.0f, (success) => {});
                }
                break;                
            default:
                break;
        }
    }

    /// <summary>
    /// Prepares the get more cash button. Make it invisible if the cash is already multiplied.
    /// </summary>
    private void PrepareGetMoreCashButton()
    {
        GetMoreButton.gameObject.SetActive(!_battleSummaryScreenContext.CashMultiplied);
    }

    /// <summary>
    /// Handles the get more cash button click
    /// </summary>
    private void OnGetMoreCashClik()
    {
        GetMoreButton.interactable = false;

        SoundManager.PlayButtonClick();
        // Passes the same context object on, so the other screen works with this battle's reward
        // data.
        ScreensManager.Instance.NavigateTo(typeof(RewardVideoAdScreen), _battleSummaryScreenContext);
        GetMoreButton.gameObject.SetActive(false);
    }
}
}
