using Dordevel;
using UnityEngine;
using UnityEngine.UI;

namespace CoreMechanincs.Boosters
{
    /// <summary>
    /// A match-3 booster as the booster popups show it: icon, price in diamonds, name (also its
    /// key in PlayerData.BoostersData and in the localization table) and a count label.
    /// </summary>
    public class Booster : MonoBehaviour
    {
        public Sprite BoosterImage;
        public int price;

        [SerializeField]
        private string boosterName;

        [SerializeField]
        private Text countText;

        public string GetName()
        {
            return boosterName;
        }

        /// <summary>
        /// Shows the count the player has; every caller passes animate false, so the label does not pop.
        /// </summary>
        public void UpdateUI(bool animate)
        {
            countText.text = PlayerData.BoostersData.GetBoosterCount(boosterName).ToString();
        }
    }
}
