/*
 * Gives the text of a key in the chosen locale. Each locale's strings are one flat JSON object in
 * Resources/Locale/<locale key>, read when first needed. The locales are English and Russian,
 * English by default, and the choice is kept in player prefs. An unknown key gives the key itself.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.L10n
{
    public class LocaleHelper : MonoBehaviour
    {
        public const string PrefName = "LocaleHelper_locale";
        private static readonly string[] LocaleKeys = {"en", "ru"};
        private string _localeKey;
        private Dictionary<string, string> _texts;

        public string GetText(string key)
        {
            if (_texts == null)
            {
                var asset = Resources.Load<TextAsset>("Locale/" + GetCurrentLocaleKey());
                _texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            }
            return _texts.TryGetValue(key, out var text) ? text : key;
        }

        public string GetCurrentLocaleKey()
        {
            return _localeKey ??= PlayerPrefs.GetString(PrefName, LocaleKeys[0]);
        }

        /// <summary>
        /// The locale after the current one, wrapping from the last back to the first.
        /// </summary>
        public string GetNextLocaleKey()
        {
            return LocaleKeys[(Array.IndexOf(LocaleKeys, GetCurrentLocaleKey()) + 1) % LocaleKeys.Length];
        }

        /// <summary>
        /// Texts already on screen are not redrawn here; the caller refreshes them.
        /// </summary>
        public void SetLocale(string localeKey)
        {
            _localeKey = localeKey;
            _texts = null;
            PlayerPrefs.SetString(PrefName, localeKey);
            PlayerPrefs.Save();
        }
    }
}
