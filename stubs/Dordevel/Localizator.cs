// Stand-in for the maker's framework (Dordevel): Localizator, the game's texts by key from Resources/Localization.txt and the chosen language.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dordevel
{
    public static class Localizator
    {
        const string LanguageKey = "Language";

        static Dictionary<string, string[]> _table;

        /// <summary>key -> texts (English, Russian), read once from the TextAsset "Localization" (key TAB English TAB Russian a line).</summary>
        static Dictionary<string, string[]> Table
        {
            get
            {
                if (_table != null)
                {
                    return _table;
                }
                var asset = Resources.Load<TextAsset>("Localization");
                if (asset == null)
                {
                    Debug.LogError("Localizator: no Localization table");
                    return new Dictionary<string, string[]>();
                }
                _table = new Dictionary<string, string[]>();
                foreach (var line in asset.text.Split('\n'))
                {
                    var cells = line.TrimEnd('\r').Split('\t');
                    if (cells.Length < 2 || cells[0].Length == 0)
                    {
                        continue;
                    }
                    _table[cells[0]] = cells.Skip(1).Select(c => c.Replace("\\n", "\n")).ToArray();
                }
                return _table;
            }
        }

        /// <summary>The key's text in the language (Unknown: the current one); English when that cell is empty; the key when missing.</summary>
        public static string localized(string key, SystemLanguage language = SystemLanguage.Unknown)
        {
            if (language == SystemLanguage.Unknown)
            {
                language = GetLanguage();
            }
            string[] texts;
            if (key == null || !Table.TryGetValue(key, out texts))
            {
                return key;
            }
            var index = language == SystemLanguage.Russian ? 1 : 0;
            return index < texts.Length && texts[index].Length > 0 ? texts[index] : texts[0];
        }

        /// <summary>The key's texts, English first; the key alone when missing.</summary>
        public static string[] GetValuesForKey(string key)
        {
            string[] texts;
            return key != null && Table.TryGetValue(key, out texts) ? texts.ToArray() : new[] { key };
        }

        /// <summary>The chosen language, saved in PlayerPrefs; before any choice Russian on a Russian system, else English.</summary>
        public static SystemLanguage GetLanguage()
        {
            if (PlayerPrefs.HasKey(LanguageKey))
            {
                return PlayerPrefs.GetString(LanguageKey) == "Russian" ? SystemLanguage.Russian : SystemLanguage.English;
            }
            return Application.systemLanguage == SystemLanguage.Russian ? SystemLanguage.Russian : SystemLanguage.English;
        }

        public static void LocalizatorSetRussian()
        {
            SetLanguage(SystemLanguage.Russian);
        }

        public static void LocalizatorSetEnglish()
        {
            SetLanguage(SystemLanguage.English);
        }

        static void SetLanguage(SystemLanguage language)
        {
            PlayerPrefs.SetString(LanguageKey, language.ToString());
            Debug.Log("Localizator: language " + language);
        }
    }
}
