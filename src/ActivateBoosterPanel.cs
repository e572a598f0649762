/*
 * Shows a pop-up that asks whether to use a booster for a given number of hours and remembers
 * which booster was offered. Confirming with Activate starts that booster on the controller and
 * closes the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class ActivateBoosterPanel : MonoBehaviour
{
    public Transform Panel;
    public Image BoosterImage;
    public Text TimeText;

    public BoostersControllerCat Controller;

    private int _number;

    public void Show(int time, Sprite boosterSprite, int number)
    {
        gameObject.SetActive(true);
        // Stops a scale tween that is still running from an earlier Show, so the pop-in starts
        // again from zero.
        Panel.DOKill();
        Panel.localScale = new Vector3(0, 0, 0);
        Panel.DOScale(new Vector3(1, 1, 1), .5f).SetEase(Ease.OutElastic);

        BoosterImage.sprite = boosterSprite;
        // Picks the singular or plural localized word from the hour count, so 1 gives "hour" and 3
        // gives "hours".
        TimeText.text = Localizator.localized("want_to_use_the_booster").AsFormat(time) + Localizator.localized(time == 1 ? "hour" : "hours") + "?";

        _number = number;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        Controller.StartBooster(_number);
        Hide();
    }
}
