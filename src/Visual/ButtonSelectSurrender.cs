/*
 * Makes its Button open a localized yes/no surrender dialog. Answering yes ends the battle through
 * the battle manager with false, and answering no does nothing. The listener is added once, in
 * InitializeOnAwake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    public class ButtonSelectSurrender : VisualElement
    {
        private Button _button;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        protected override void InitializeOnAwake()
        {
            base.InitializeOnAwake();
            _button = GetComponent<Button>();
            _button.onClick.AddListener(
                () =>
                {
                    SoundManager.PlayButtonClick();
                    // The dialog callback receives the player's choice, and only true ends the
                    // battle.
                    Singleton<MessageManager>.Instance.ShowDialogBox(LocalizationManager.GetLocalizedString("message_surrender_content"), LocalizationManager.GetLocalizedString("message_surrender_title"), DialogBox.Buttons.YesNo, (bool surrender) => { if (surrender) { SingleSceneSingleton<BattleManager>.Instance.EndBattle(false); }; });
                }
            );
        }
    }
}
