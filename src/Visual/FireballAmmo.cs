using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// The fireballs the player has ready in the fireball duel, shown on its label.
    /// </summary>
    public class FireballAmmo : MonoBehaviour
    {
        public Text Label;

        private int _value;

        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                Label.text = value.ToString();
            }
        }
    }
}
