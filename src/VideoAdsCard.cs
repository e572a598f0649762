/*
 * A card that offers a rewarded video. Show slides it up from below and starts a bobbing loop.
 * ShowVA logs an analytics event, then either shows the no-network panel or, through the reward
 * info window, runs StartShowVA, which hides the choice cards, flies this card off and then shows
 * the ad.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dordevel;

public class VideoAdsCard : MonoBehaviour
{
    private RectTransform _transform;
    private Button _button;
    [SerializeField] private float yOffset;
    private Sequence _sequence;

    public RectTransform transform
    {
        // Each component is looked up on first access and cached, and this property hides
        // Component.transform with a RectTransform.
        get { return _transform ?? (_transform = GetComponent<RectTransform>()); }
    }

    public Button button
    {
        get { return _button ?? (_button = GetComponent<Button>()); }
    }

    public bool hasCanvasGroup;
    private CanvasGroup group;

    public bool isRewardedVideoLoaded
    {
        get { return DordevelLocator.getPlugin().IsRewardedVideoLoaded; }
    }


    public bool TimeoutMoreThen30m
    {
        get { return true; }
    }
    /// <summary>
    /// Показать
    /// </summary>
    public void Show()
    {
        // The button works only while a rewarded video is loaded; Update keeps this in sync every
        // frame, and keeps it off while the card flies off to its ad.
        button.interactable = isRewardedVideoLoaded;

        var pos = transform.anchoredPosition;
        // The card starts at y -640, rises after 0.4 s to -70 plus yOffset, and then bobs forever
        // between that height and -90.
        var y0 = -70;
        pos.y = -640;
        transform.anchoredPosition = pos;

        gameObject.SetActive(true);
        // Killing earlier tweens stops a running bob or fly-off from fighting the new move.
        transform.DOKill();
        transform.DOAnchorPosY(y0 + yOffset, 1f).SetDelay(0.4f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            transform.DOKill();
            transform.DOAnchorPosY(y0 - 20, 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        });
    }

    public void ShowVA()
    {
        Amplitude.Instance.logEvent("video_reward_tryToGetNewCat", new System.Collections.Generic.Dictionary<string, object> {
						{ "bookName", BookController.Instance.currentBook._bookName },
                        {"CatsOpened", BookController.Instance.currentBook.CatsOpened }
				});


        if (!DordevelLocator.getPlugin().IsRewardedVideoLoaded)
        {
            ScreenControllerCat.Instance.NoNet.SetActive(true);
        }
        else
        {
            ScreenControllerCat.Instance.rewardInfoWindow.InvokeMethod(StartShowVA);
        }
    }

    void StartShowVA()
    {
        ScreenControllerCat.Instance.choiceScreen.HideCards();
        button.interactable = false;
        // The card first moves to world x 0 while growing to 1.5x, then drops to world y -10 while
        // shrinking back. The ad is shown and play resumes only after both steps finish.
        _sequence = DOTween.Sequence();
        transform.DOKill();
        _sequence
            .Append(transform.DOMoveX(0, 1f).SetEase(Ease.InCubic))
            .Join(transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1f))
            .Append(transform.DOMoveY(-10, 1f).SetEase(Ease.InCubic))
            .Join(transform.DOScale(new Vector3(1f, 1f, 1f), 1f))
            .OnComplete(() =>
            {
                
                gameObject.SetActive(false);
                    UAWrap.Instance.ShowAdFinishBreeding();
                    GameValues.Playing = true;
            });
    }

    public void Hide()
    {
        transform.DOKill();
        transform.DOMoveY(-10, 0.8f).SetEase(Ease.InCubic);
    }

    void Update()
    {
        CheckButton();
    }

    public void CheckButton()
    {
        // DOTween's IsActive returns false for a null tween, so this check works before
        // StartShowVA has ever run.
        button.interactable = isRewardedVideoLoaded && !_sequence.IsActive();
    }

}
