/*
 * A special-attack button that refreshes whenever the opponent's lives or the special attack count
 * change. It is interactable only with special attacks left and no harmonizer modifier. A click
 * activates the special attack.
 */
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    public class SpecialAttackActivatorButton : ActivatorButton
    {
        protected override void RegisterListners()
        {
            _listners.Add(SimpleMessageSystem.SMS.AddListner(Refresh, SimpleMessageSystem.MessageType.OpponentLifesNumberChanged));
            _listners.Add(SimpleMessageSystem.SMS.AddListner(Refresh, SimpleMessageSystem.MessageType.SpecialAttacksNumberChanged));
        }

        protected override void Refresh(SimpleMessageSystem.Message m)
        {
            var battle = SingleSceneSingleton<BattleManager>.Instance;
            if (battle.PlayerTurnData.NumberOfSpecialAttacks > 0 && !battle.PlayerTurnData.HasModifireOfType<Core.HarmonizerModifire>())
            {
                // Fill is the accumulated damage times the special attack damage, divided by the
                // opponent's life. Image.fillAmount clamps the result to the 0-1 range.
                Progress.fillAmount = battle.PlayerTurnData.CumulateDamage * battle.PlayerTurnData.Statistics.SpecialAttackDamage / battle.OpponentTurnData.Life;
                Button.interactable = true;
            }
            else
            {
                Progress.fillAmount = 0f;
                Button.interactable = false;
            }
        }

        protected override void OnButtonClick()
        {
            SingleSceneSingleton<BattleManager>.Instance.ActivateSpecialAttack();
        }
    }
}
