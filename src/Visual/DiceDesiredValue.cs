using System;
using RallaLia.DiceBreaker.Core;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// Picker of the value a die should be rerolled to. Picking the die's rolled value unmarks it.
    /// </summary>
    public class DiceDesiredValue : VisualElement
    {
        /// <summary>
        /// One button per DiceValue, in its order.
        /// </summary>
        public Button[] ValueButtons;

        public Action<DiceRoll> OnSelected;

        private DiceRoll _diceRoll;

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
            for (int i = 0; i < ValueButtons.Length; i++)
            {
                DiceValue value = (DiceValue)i;
                ValueButtons[i].onClick.AddListener(() => Select(value));
            }
        }

        public void Show(DiceRoll diceRoll)
        {
            _diceRoll = diceRoll;
            Show();
        }

        private void Select(DiceValue value)
        {
            SoundManager.PlayButtonClick();
            _diceRoll.DesiredValue = value;
            Hide();
            if (OnSelected != null)
            {
                OnSelected(_diceRoll);
            }
        }
    }
}
