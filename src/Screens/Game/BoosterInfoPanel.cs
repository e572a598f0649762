/*
 * Slides a panel showing a booster's localized name and image down from y 400 to 0. A repeat Show
 * kills running tweens, lifts the panel to 300, swaps the content and drops it back. Hide slides
 * the panel to 400 and clears shown only when that tween completes. A Show call during the Hide
 * tween therefore kills it and takes the swap path.
 */
using CoreMechanincs.Boosters;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

namespace Screens.Game {
	public class BoosterInfoPanel : MonoBehaviour {
		[SerializeField]
		private RectTransform panelTransform;

		[SerializeField]
		private Image boosterImage;

		[SerializeField]
		private Text boosterText;

		private bool shown = false;

		public void Show (Booster booster) {
			if (!shown) {
				shown = true;

				gameObject.SetActive (true);

				boosterText.text = Localizator.localized (booster.GetName());
				boosterImage.sprite = booster.BoosterImage;

				panelTransform.anchoredPosition = new Vector3 (0, 400);
				panelTransform.DOAnchorPosY (0, 0.8f).SetEase(Ease.InOutExpo);
			} else {
				panelTransform.DOKill ();
				panelTransform.DOAnchorPosY (300, 0.4f).SetEase(Ease.InOutExpo).OnComplete(() => {
					boosterText.text = Localizator.localized (booster.GetName ());
					boosterImage.sprite = booster.BoosterImage;

					panelTransform.DOAnchorPosY (0, 0.4f).SetEase(Ease.InOutExpo);
				});
			}
		}

		public void Hide () {
			if (shown) {
				panelTransform.DOAnchorPosY (400, 0.4f).SetEase(Ease.InOutExpo).OnComplete(() => {
					gameObject.SetActive (false);
					shown = false;
				});
			}
		}
	}
}
