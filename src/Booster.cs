using DG.Tweening;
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
        /// Shows the count the player has; animate pops the label.
        /// </summary>
        public void UpdateUI(bool animate)
        {
            if (countText == null)
                return;
            countText.text = PlayerData.BoostersData.GetBoosterCount(boosterName).ToString();
            if (animate)
            {
                countText.transform.DOKill();
                countText.transform.localScale = Vector3.one;
                countText.transform.DOScale(Vector3.one * 1.3f, 0.2f).SetLoops(2, LoopType.Yoyo);
            }
        }
    }
}
