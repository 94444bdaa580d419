using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// The controls under the player's dice: how many dice are marked for a reroll, the attack
    /// time they would give, and the button that goes on to the attack.
    /// </summary>
    public class DiceThrowResultsUi : VisualElement
    {
        public Button GoButton;
        public Text ToRollText;
        public Text TotalTimeText;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }
    }
}
