/*
 * A shield button whose fill bar also works as a cooldown. It is interactable only while the
 * player has shields and no harmonizer modifier. A click works only when the bar is full: it
 * activates a shield, then refills the bar over the shield duration.
 */
using UnityEngine;
using System.Collections;

namespace RallaLia.DiceBreaker.Visual
{
    public class ShieldActivatorButton : ActivatorButton
    {
        protected override void Refresh(SimpleMessageSystem.Message m)
        {
            var battle = SingleSceneSingleton<BattleManager>.Instance;
            if (battle.PlayerTurnData.NumberOfShields > 0 && !battle.PlayerTurnData.HasModifireOfType<Core.HarmonizerModifire>())
            {
                Button.interactable = true;
            }
            else
            {
                Button.interactable = false;
                Progress.fillAmount = 0f;
            }
        }

        protected override void OnButtonClick()
        {
            // Clicks while the bar is still refilling are ignored.
            if (Progress.fillAmount >= 1f)
            {
                Progress.fillAmount = 0f;
                SingleSceneSingleton<BattleManager>.Instance.ActivateShieldOnPlayer();
                StartCoroutine(DelayActivation());
            }
        }

        IEnumerator DelayActivation()
        {
            var battle = SingleSceneSingleton<BattleManager>.Instance;
            float originalDuration = battle.PlayerTurnData.Statistics.ShieldDuration;
            float duration = originalDuration;
            yield return null;
            // The countdown stops early if shields run out. Fill rises from 0 to 1 over
            // ShieldDuration, so halfway through a 4-second shield it reads 0.5. Afterwards the
            // bar is set full and Refresh decides whether the button is interactable.
            while (duration > 0f && battle.PlayerTurnData.NumberOfShields > 0)
            {
                duration -= Time.deltaTime;
                Progress.fillAmount = Mathf.Max(1f - (duration / originalDuration), 0f);
                yield return null;
            }
            Progress.fillAmount = 1f;
            Refresh(null);
        }
    }
}
