/*
 * A popup offering one booster, passed as args[0], for crystals or for a rewarded video. Show
 * scales the container from zero, fades the dark background in, and chooses which button to
 * present. Buy and WatchAd each add one booster, refresh its UI, save player data and call Hide.
 * Hide reverses the animation and deactivates the object only when the scale tween finishes.
 */
using DG.Tweening;
using CoreMechanincs.Boosters;
using UnityEngine.UI;
using UnityEngine;
using Dordevel;
using Dordevel.UI;

namespace Screens {
	public class AddBoosterPopup : AbstractPopup {
		[SerializeField]
		private Image backgroundFade;

		[SerializeField]
		private Transform popupContainer;

		[SerializeField]
		private Image icon;

		[SerializeField]
		private Text price;

		[SerializeField]
		private Booster booster;

		[SerializeField]
		private GameObject buttonReward;

		[SerializeField]
		private GameObject buttonCrystal;

		[SerializeField]
		private GameObject notEnoughCrystal;

		public override void Show (object[] args = null) {
			gameObject.SetActive (true);

			popupContainer.localScale = Vector3.zero;

			backgroundFade.color = new Color (0, 0, 0, 0f);
			// The short delay lets the popup activate before the fade and scale tweens start.
			DOVirtual.DelayedCall (0.06f, delegate {
				backgroundFade.DOFade (0.62f, 0.3f);
				popupContainer.DOScale (Vector3.one, 0.3f).SetEase (Ease.InOutQuad);
			});

			// args must be non-null with a Booster at index 0, or this cast fails.
			booster = (Booster)args [0];

			icon.sprite = booster.BoosterImage;
			price.text = booster.price.ToString ();

			// Crystals win whenever affordable, and the video button appears only if crystals fall
			// short and an ad is loaded. Otherwise the crystal button stays so that Buy can show
			// notEnoughCrystal.
			if (GameValues.Diamonds >= booster.price) {
				buttonCrystal.SetActive (true);
				buttonReward.SetActive (false);
			} else if(Dordevel.DordevelLocator.getPlugin ().IsRewardedVideoLoaded) {
				buttonCrystal.SetActive (false);
				buttonReward.SetActive (true);
			} else {
				buttonCrystal.SetActive (true);
				buttonReward.SetActive (false);
			}
		}

		public void Hide () {
			backgroundFade.DOFade (0, 0.3f);
			popupContainer.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InOutQuad).OnComplete (() => {
				gameObject.SetActive (false);
			});
			ServiceLocator.MusicController.PlayClick ();
		}

		public void WatchAd () {
			// The booster is granted only in the reward callback, and no failure callback is
			// passed.
			DordevelLocator.getPlugin ().ShowRewardedVideoAd (() => {
				PlayerData.BoostersData.AddBooster (booster.GetName (), 1);
				booster.UpdateUI (false);
				PlayerData.Save ();
				Hide ();
			}, null);
			ServiceLocator.MusicController.PlayClick ();
			// The event is logged when the ad is requested, whether or not the reward arrives.
			Amplitude.Instance.logEvent ("VideoAds", new System.Collections.Generic.Dictionary<string, object> () { { "type", "videoCoins" } });
		}

		public void Buy () {
			if (GameValues.Diamonds >= booster.price) {
				GameValues.Diamonds -= booster.price;
				PlayerData.BoostersData.AddBooster (booster.GetName (), 1);
				booster.UpdateUI (false);
				PlayerData.Save ();
				// Currency is also written straight to PlayerPrefs alongside PlayerData.Save.
				PlayerPrefs.SetInt ("Money", GameValues.Money);
				PlayerPrefs.SetInt ("Diamonds", GameValues.Diamonds);
				Hide ();
			} else {
				notEnoughCrystal.SetActive (true);
			}
		}
	}
}
