/*
 * Shows a room's probability percentage with a pop-in animation and offers a rewarded video that
 * raises it. ShowVA goes through the reward info window, which either opens once or calls
 * StartShowVA directly. StartShowVA checks the ad plugin and then either shows the offline popup
 * or plays the ad. On success, _resultCallback logs the view, raises the current room's percent
 * and spins the label while the new number goes in. It then starts a coroutine that calls
 * UpdateButton once per second.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Dordevel;

using UnityEngine;
using UnityEngine.UI;

public class ProbabiltyPanel : MonoBehaviour
{
    public Text ProbabilityText;
    public GameObject VAButton;
    public Button VAButtonComponent;
    public Text VAButtonPercentLabel;
    public GameObject NotInternetPopup;

    /// <summary>
    /// Holds the last shown percentage: set from Show's argument, then replaced by the room's
    /// current value after each rewarded view.
    /// </summary>
    private int _percent;
    /// <summary>
    /// Counts rewarded views on this panel instance; it is pre-incremented, so the first logged
    /// "count" is 1.
    /// </summary>
    private int watchedCount = 0;
    public void Show(int probability)
    {
        if(!VAButtonComponent)
        {
            VAButtonComponent = VAButton.GetComponent<Button>();
        }
       
        VAButtonPercentLabel.text = "+" + GameValues.ProbabilityPercentIncrementor + "%";
        _percent = probability;
        gameObject.SetActive(true);
        ProbabilityText.transform.localScale = new Vector3(0,0,0);
        // Killing running tweens first stops an earlier pop-in from fighting the new one when Show
        // is called again mid-animation.
        ProbabilityText.transform.DOKill();
        ProbabilityText.transform.DOScale(new Vector3(1,1,1), 0.9f).SetEase(Ease.OutElastic);

        ProbabilityText.text = probability + "%";
        VAButton.SetActive(false);
        VAButton.transform.localScale = Vector3.one;
        VAButton.transform.DOKill();
        // Six yoyo loops grow the button to 1.2x and back three times; the tween is set up while
        // the button is hidden.
        VAButton.transform.DOScale(Vector3.one * 1.2f, 0.8f).SetEase(Ease.InElastic).SetLoops(6, LoopType.Yoyo);
    }

    public void UpdateButton()
	{
    }

    IEnumerator CheckVAReady()
	{
        yield return new WaitForSeconds(1);
        UpdateButton();
        // Each pass starts a fresh coroutine after a one-second wait, so UpdateButton keeps being
        // called once per second.
        StartCoroutine(CheckVAReady());
    }

    public void Hide()
	{
        gameObject.SetActive(false);
        StopCoroutine(CheckVAReady());
    }

    public void ShowVA()
    {
        ScreenControllerCat.Instance.rewardInfoWindow.InvokeMethod(StartShowVA);
        
    }

    private void StartShowVA()
	{
        // Without a loaded rewarded video, the offline popup is shown and no ad call is made.
        if(!DordevelLocator.getPlugin().IsRewardedVideoLoaded)
        {
            NotInternetPopup.SetActive(true);
            return;
        }
        VAButton.SetActive(false);
        // The failure callback shows the same offline popup and refreshes the button.
        UAWrap.Instance.ShowAd(_resultCallback, () =>
        {
            NotInternetPopup.SetActive(true);
            UpdateButton();
        }, null);
    }

    private void _resultCallback()
    {
        Amplitude.Instance.logEvent("video_probability_watched", new Dictionary<string, object>
        {
            { "bookName", BookController.Instance.currentBook._bookName},
            {"CatsOpened", BookController.Instance.currentBook.CatsOpened },
            { "probability",   RoomController.Instance.CurrentRoom.RoomPercent},
            {"count", ++watchedCount}
        });
        RoomController.Instance.CurrentRoom.IncreasePercent();
        _percent = RoomController.Instance.CurrentRoom.GetCurrentPercent();
        // The 720-degree spin runs in two halves, and the text changes only when the first half
        // ends, so the new percent appears mid-spin.
        ProbabilityText.transform.DORotate(new Vector3(0, 0, 720), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.InQuint).OnComplete(()=>
            {
            ProbabilityText.text = _percent + "%";
            ProbabilityText.transform.DORotate(new Vector3(0, 0, 720), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutQuint);
            });
        VAButton.SetActive(false);
        StartCoroutine(CheckVAReady());
    }
}
