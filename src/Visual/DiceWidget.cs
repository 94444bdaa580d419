using System;
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// One rolled die. While its desired value differs from the rolled one it is marked for a
    /// reroll and shows the value asked for.
    /// </summary>
    public class DiceWidget : MonoBehaviour, IPointerClickHandler
    {
        public Action<DiceRoll> OnClick;

        public Dice3d Dice;
        public GameObject RerollMark;
        public Text DesiredValueText;

        private DiceRoll _roll;

        public void Show(DiceRoll roll)
        {
            _roll = roll;
            Dice.Show();
            Dice.Value = roll.Value;
            RefreshMark();
        }

        /// <summary>
        /// The desired value is chosen elsewhere (DiceDesiredValue), so the mark follows it every
        /// frame.
        /// </summary>
        public void Update()
        {
            if (_roll != null)
            {
                RefreshMark();
            }
        }

        private void RefreshMark()
        {
            RerollMark.SetActive(_roll.Value != _roll.DesiredValue);
            DesiredValueText.text = ((int)_roll.DesiredValue + 1).ToString();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_roll != null && OnClick != null)
            {
                OnClick(_roll);
            }
        }
    }
}
