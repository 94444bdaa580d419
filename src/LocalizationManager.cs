using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// Gives the texts of the chosen language, read from Resources/Localization_[code].json. The
    /// choice is kept in PlayerPrefs; English is the default.
    /// </summary>
    public static class LocalizationManager
    {
        private const string LANG_CODE_KEY = "lang_code";
        /// <summary>
        /// The order of the language dropdown in the settings.
        /// </summary>
        private static readonly string[] LangCodes = new string[] { "en", "pl" };

        private static string _langCode;
        private static Dictionary<string, string> _strings;

        public static string GetLangCode()
        {
            if (_langCode == null)
            {
                _langCode = PlayerPrefs.GetString(LANG_CODE_KEY, LangCodes[0]);
            }
            return _langCode;
        }

        public static int GetLangCodeIndex()
        {
            return System.Array.IndexOf(LangCodes, GetLangCode());
        }

        public static void SetLangCode(int index)
        {
            _langCode = LangCodes[index];
            _strings = null;
            PlayerPrefs.SetString(LANG_CODE_KEY, _langCode);
        }

        /// <summary>
        /// A key the table does not hold is returned as it is.
        /// </summary>
        public static string GetLocalizedString(string key)
        {
            if (_strings == null)
            {
                _strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(
                    Resources.Load<TextAsset>("Localization_" + GetLangCode()).text);
            }

            string value;
            return _strings.TryGetValue(key, out value) ? value : key;
        }
    }
}
