// Stand-in for the maker's framework (Dordevel): PlayerData, the player's hearts, match-3 level and boosters, kept in PlayerPrefs.
using UnityEngine;

namespace Dordevel
{
    public enum CurrencyType
    {
        Heart
    }

    /// <summary>Every change is written to PlayerPrefs at once and every read reads them, so a rebuilt scene or cleared prefs are always seen.</summary>
    public static class PlayerData
    {
        const string Prefix = "PlayerData ";

        /// <summary>Keeps the data (it is in PlayerPrefs already; writing PlayerPrefs to disk is the host's part).</summary>
        public static void Save()
        {
            Debug.Log("PlayerData: saved");
        }

        public static class ResourcesData
        {
            static string Key(CurrencyType type)
            {
                return Prefix + type;
            }

            /// <summary>The amount; 5 hearts at first.</summary>
            public static int GetCurrencyAmount(CurrencyType type)
            {
                return PlayerPrefs.GetInt(Key(type), type == CurrencyType.Heart ? 5 : 0);
            }

            public static void AddCurency(CurrencyType type, int amount)
            {
                PlayerPrefs.SetInt(Key(type), GetCurrencyAmount(type) + amount);
            }

            /// <summary>Takes the amount, unchecked: the callers check the balance when they need to.</summary>
            public static void SpendCurency(CurrencyType type, int amount)
            {
                PlayerPrefs.SetInt(Key(type), GetCurrencyAmount(type) - amount);
            }
        }

        public static class LevelPackagesData
        {
            /// <summary>The match-3 level reached (key "PlayerData Level"), 1 at first.</summary>
            public static int GetCurrentLevelIndex()
            {
                return PlayerPrefs.GetInt(Prefix + "Level", 1);
            }
        }

        public static class BoostersData
        {
            public static void AddBooster(string name, int count)
            {
                PlayerPrefs.SetInt(Prefix + "Booster " + name, GetBoosterCount(name) + count);
            }

            public static int GetBoosterCount(string name)
            {
                return PlayerPrefs.GetInt(Prefix + "Booster " + name, 0);
            }
        }
    }
}
