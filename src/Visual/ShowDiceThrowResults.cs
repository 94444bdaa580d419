using RallaLia.DiceBreaker.Core;
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// Shows a throw's dice, on the player's or on the opponent's background, while the attack
    /// time fills up.
    /// </summary>
    public class ShowDiceThrowResults : VisualElement
    {
        public Dice3d[] Dices;
        public GameObject PlayerBackground;
        public GameObject OpponentBackground;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        public void Show(DiceRoll[] results, bool isPlayer = true)
        {
            PlayerBackground.SetActive(isPlayer);
            OpponentBackground.SetActive(!isPlayer);
            Show();
            for (int i = 0; i < Dices.Length; i++)
            {
                // Shown first: a die turns to its value in a coroutine. A die marked for a
                // redraw counts, and shows, the face chosen for it.
                Dices[i].Show();
                Dices[i].Value = results[i].DesiredValue;
            }
        }
    }
}
