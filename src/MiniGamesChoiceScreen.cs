/*
 * Presents the mini-game cards, animates the chosen one off-screen and then starts the matching
 * game after checking and spending hearts. Card rest positions are captured lazily on the first
 * ShowCards and restored on every later show, because Hide and StartMiniGame move the cards away.
 * _starting blocks a second start until the next ShowCards. _stop lets ForceCloseGame cancel a
 * start whose animation is still running. Static counters for played games are reset together by
 * ResetGamesCounter.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class MiniGamesChoiceScreen : ScreenBase
{
    public RectTransform CardsParent;

    public RectTransform[] Cards;

    public VideoAdsCard VACard;

    public int[] Costs;

    public Image Backdrop;
    public NotEnoughPanel Panel;

    private Sequence _sequence;

    private Vector3[] _positions;

    /// <summary>
    /// Set by StartMiniGame and cleared only in ShowCards, so a card can be started once per
    /// display.
    /// </summary>
    private bool _starting = false;
    public GameObject CloseButton;

    public GameObject ConnectGameTip;

    public Text labelLevel;
    public Room room;
    /// <summary>
    /// Set by ForceCloseGame and cleared in ShowCards. The start animation checks it before
    /// launching a game.
    /// </summary>
    bool _stop;
    public static int connectPlayed = 0;
    public static int bubblePlayed = 0;

    private void _init()
    {
        // Saves each card's local position from before any tween moves it. These are the rest
        // positions ShowCards returns the cards to.
        _positions = new Vector3[Cards.Length];

        for (int i = 0; i < Cards.Length; i++)
            _positions[i] = Cards[i].localPosition;
    }

    public override void Show()
    {
        if (gameObject.activeSelf)
            return;

        gameObject.SetActive(true);
        ShowCards();
    }

    public override void Hide()
    {
        if (!gameObject.activeSelf)
            return;

        // Cards drop to world y -10 while the backdrop fades over two seconds. The object is
        // switched off only once the fade finishes.
        for (int i = 0; i < Cards.Length; i++)
        {
            Cards[i].DOKill();
            Cards[i].DOMoveY(-10, .8f).SetEase(Ease.InCubic);
        }

        Backdrop.DOKill();
        Backdrop.DOFade(0, 2).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });

        CloseButton.SetActive(false);
    }

    public void FinishGame()
    {
        GameValues.Playing = false;
        ScreenControllerCat.Instance.topBar.Show();
        CloseButton.SetActive(false);
    }

    public void ForceCloseGame()
    {
        _stop = true;

        ScreenControllerCat.Instance.gameScreen.ForceClose();
        ScreenControllerCat.Instance.connectGameScreen.ForceClose();
        ScreenControllerCat.Instance.bubbleGameScreen.ForceClose();
        RoomController.Instance.CurrentRoom.CloseMiniGame();

        FinishGame();
    }

    public void ShowCards()
    {
        // Nothing is shown while a game is running.
        if (GameValues.Playing)
            return;

        _starting = false;

        if (_positions == null)
            _init();

        // Restores the saved rest positions and the parent's offset, undoing HideCards and the
        // earlier exit tweens.
        for (int i = 0; i < Cards.Length; i++)
            Cards[i].localPosition = _positions[i];

        CardsParent.anchoredPosition = Vector2.zero;

        for (int i = 0; i < Cards.Length; i++)
        {
            var y = Cards[i].localPosition.y;

            Cards[i].gameObject.SetActive(true);

            // A per-iteration copy of i, so each completion callback moves its own card.
            var safei = i;
            // Each card starts 800 units below its rest spot and rises with a 0.2 second stagger
            // per index. Card 2 starts after 0.4 seconds. On arrival it bobs 20 units down and
            // back without end.
            Cards[i].anchoredPosition += new Vector2(0, -800);
            Cards[i].DOKill();
            Cards[i].DOLocalMoveY(y, 0.8f).SetDelay(.2f * i).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                Cards[safei].DOKill();
                Cards[safei].DOLocalMoveY(y - 20, 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            });
        }

        _stop = false;

        RoomController.Instance.CurrentRoom.HideParticles();

        UpdateLevelText();
    }

    void UpdateLevelText()
    {
        var lvlIndex = PlayerData.LevelPackagesData.GetCurrentLevelIndex();
        if (labelLevel != null) labelLevel.text = $"{Localizator.localized("level")} {lvlIndex}";
    }
    private bool isHeartAmountEnough()
    {
        // With no hearts left, the top bar's add-hearts flow opens and the start is refused.
        if (PlayerData.ResourcesData.GetCurrencyAmount(CurrencyType.Heart) < 1)
        {
            ScreenControllerCat.Instance.topBar.AddHearts();
            return false;
        }
        return true;
    }

    private void RemoveHeart()
    {
        PlayerData.ResourcesData.SpendCurency(CurrencyType.Heart, 1);

        // Each spent heart starts the restore timer and the data is saved at once.
        MyTimer.StartCustomeTimer(MyTimer.heartKey);

        PlayerData.Save();

        if (PlayerData.ResourcesData.GetCurrencyAmount(CurrencyType.Heart) < 1)
        {
            // When the last heart is spent, the top bar is told the full refill time: maxHearts
            // times the restore period. With 5 hearts and a period of 20 this passes 100.
            ScreenControllerCat.Instance.topBar.NotifyFullEssence(GameValues.maxHearts * MyTimer.heartRestorePeriod);
        }
    }

    public void StartMiniGame(int card)
    {
       
        // The heart check comes before the _starting guard, so a player without hearts is sent to
        // buy them on every tap.
        if (!isHeartAmountEnough())
        {
            return;
        }

        if (_starting)
            return;

        _starting = true;

        // Moves the chosen card to a later sibling index so it draws over the cards that sink.
        Cards[card].transform.SetSiblingIndex(Cards.Length);

        for (int i = 0; i < Cards.Length; i++)
        {
            if (card == i)
                continue;

            Cards[i].DOKill();
            Cards[i].DOMoveY(-10, .8f).SetEase(Ease.InCubic);
        }

        _sequence = DOTween.Sequence();

        Cards[card].DOKill();

        // The chosen card moves to world x 0 while growing to 1.5 scale over one second. It then
        // falls to y -10 while shrinking back over one second, so the game starts about two
        // seconds after the tap.
        _sequence.Append(Cards[card].DOMoveX(0, 1).SetEase(Ease.InCubic))
           .Join(Cards[card].DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1))
           .Append(Cards[card].DOMoveY(-10, 1).SetEase(Ease.InCubic))
           .Join(Cards[card].DOScale(new Vector3(1.0f, 1.0f, 1.0f), 1))
          .OnComplete(() =>
        {
            if (!_stop)
                _start(card);
        });

        Backdrop.enabled = true;

        // Cards 1, 2 and 3 each tint the backdrop toward their own color at half alpha over five
        // seconds. Card 0 leaves it unchanged.
        if (card == 1)
            Backdrop.DOColor(new Color(11f / 255f, 20f / 255f, 62f / 255f, 0.5f), 5);
        if (card == 2)
            Backdrop.DOColor(new Color(0, 0, 0, 0.5f), 5);
        if (card == 3)
            Backdrop.DOColor(new Color(82f / 255f, 151f / 255f, 190f / 255f, 0.5f), 5);

        Amplitude.Instance.logEvent("start_minigame", new Dictionary<string, object> { { "game_number", card }, { "bookName", BookController.Instance.currentBook._bookName }
                                                                                        , { "CatsOpened", BookController.Instance.currentBook.CatsOpened} });
    }

    public void HideCards()
    {
        CardsParent.DOKill();
        // Slides the whole card group 640 units right. ShowCards resets it to zero.
        CardsParent.DOAnchorPosX(640f, 2).SetEase(Ease.OutCubic);
    }

    public static int cardsPlayed = 0;

    public static void ResetGamesCounter()
    {
        cardsPlayed = 0;
        connectPlayed = 0;
        bubblePlayed = 0;
    }

    private void _start(int card)
    {
        // Card 0 starts nothing. Card 1 hands off to the room's match-3 start without spending a
        // heart here. Cards 2 and 3 spend one heart, then open their game screen, and card 3 also
        // shows its tip.
        if (card == 0)
            return;
        if (card == 1)
        {
            room.StartMatch3Card();
            return;
        }

        if (card == 2)
        {
            RemoveHeart();
            ScreenControllerCat.Instance.gameScreen.Show();
            return;
        }
        if (card == 3)
        {
            RemoveHeart();
            ScreenControllerCat.Instance.connectGameScreen.Show();
            ConnectGameTip.SetActive(true);
            return;
        }
    }
}
