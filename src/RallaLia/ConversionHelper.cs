/*
 * Turns item levels and small integers into display text.
 */
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia
{
    public static class ConversionHelper
    {
        private const string NONE = "None";

        public static string ItemLevelToString(ItemLevel level)
        {
            if (level == ItemLevel.None)
            {
                return DiceBreaker.LocalizationManager.GetLocalizedString(NONE);
            }
            // Shows one more than the enum's underlying value, so a level stored as 0 shows "1".
            return ((sbyte)level + 1).ToString();
        }

        /// <summary>
        /// Only 1 to 10 have numerals; anything else, including 0 and negatives, gives "--".
        /// </summary>
        public static string ToRomanNumber(int number)
        {
            switch (number)
            {
                case 1: return "I";
                case 2: return "II";
                case 3: return "III";
                case 4: return "IV";
                case 5: return "V";
                case 6: return "VI";
                case 7: return "VII";
                case 8: return "VIII";
                case 9: return "IX";
                case 10: return "X";
                default: return "--";
            }
        }
    }
}
