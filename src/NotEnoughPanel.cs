/*
 * Pop-up for running short of a resource, with an elastic pop-in and an offer to watch a rewarded
 * ad for coins. ShowAd goes through the reward info window, which calls StartShowVA.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class NotEnoughPanel : MonoBehaviour
{
    public Transform Panel;
    public bool Shown;

    public void Show()
    {
        if (Shown)
            return;

        gameObject.SetActive(true);
        Panel.DOKill();
        Panel.localScale = new Vector3(0, 0, 0);
        Panel.DOScale(new Vector3(1, 1, 1), .5f).SetEase(Ease.OutElastic);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        Shown = false;
    }

    public void ShowAd()
    {
        ScreenControllerCat.Instance.rewardInfoWindow.InvokeMethod(StartShowVA);
    }

    void StartShowVA()
    {
        UAWrap.Instance.ShowAdCoins();
        // While Shown is true, Show does nothing. Only Hide clears it, so the panel stays closed
        // after an ad until it is hidden.
        Shown = true;
        gameObject.SetActive(false);
    }
}
