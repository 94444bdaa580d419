using UnityEngine.UI;
using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Screens
{
    /// <summary>
    /// The reward of the reward video: multiplies the summary's cash, marks it multiplied and goes
    /// back to the summary with the same context.
    /// </summary>
    public class BattleRobottoScreen : GameScreen
    {
        public const int CASH_MULTIPLIER = 2;

        public Text CashLabel;
        public Button OkButton;

        private BattleSummaryScreenContext _context;

        public override bool AddMeToNavigationHistory { get { return false; } }

        public override void OnNavigateTo(object context)
        {
            base.OnNavigateTo(context);
            _context = context as BattleSummaryScreenContext;
            _context.Cash *= CASH_MULTIPLIER;
            _context.CashMultiplied = true;
            CashLabel.text = _context.Cash.ToString();
            OkButton.onClick.AddListener(OnOkClick);
        }

        private void OnOkClick()
        {
            // Disabled at once, so a second tap cannot navigate twice.
            OkButton.interactable = false;
            SoundManager.PlayButtonClick();
            ScreensManager.Instance.NavigateTo(typeof(BattleSummaryScreen), _context);
        }
    }
}
