/*
 * Runs one breeding room. Two cats sit on the left and right pads and start a timed breeding,
 * which is saved to PlayerPrefs under keys prefixed with RoomName. Initialize restores a saved
 * breeding, and CompleteBreeding turns a finished one into a reward shown by the get-reward
 * animation. Show picks the view: an active breeding stays as it is, a finished but unclaimed one
 * is completed, and otherwise the shelf returns and the pads are cleared. Breeding starts through
 * StartBreeding or through the heart-paying match-3 path (StartBreedingMatch3, Magic,
 * MyStartBreeding, CardStartBreeding), which opens a level popup through StartJellyScene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dordevel;
using static Dordevel.PlayerData;
using Dordevel.UI;
using System;
using UAExtentions;
using UnityEngine.SceneManagement;
using Screens;

public class Room : MonoBehaviour
{
    public string RoomName;
    public bool VARoom;
    public ShelfController LocalShelf;
    public Sprite FrontDecalSprite;
    public Image Shaman;
    public Image ShamanArmLeft;
    public Image ShamanArmRight;
    public Image Basket, BasketBack;
    /// <summary>
    /// Set by SetBasket. StartBreeding and MiniGameWin read its Boost, so it must be assigned
    /// before either one runs.
    /// </summary>
    public BasketData currentBasket;
    public Transform SelectPadLeft;
    public Transform SelectPadRight;
    public GameObject ButtonStart;
    public Text ButtonStartLevelLabel;
    public SpeedUpController TimerObject;
    public Image GR_ImageDark;
    public Image GR_ImageLight;
    public GameObject GR_Button;
    public GameObject GR_MagicLights;
    public GameObject GR_MagicBasket;
    public ParticleSystem GR_Particles;
    public GameObject BoosterRegion;
    public Text BoosterTime;
    public Transform flyingEssence;
    public Transform flyingEssenceTarget;
    public Transform flyingEssenceStart;
    public ParticleSystem flyingEssenceParticle;

    /// <summary>
    /// Saved under RoomName + " Percent". IncreasePercent adds to it and saves it, and
    /// CompleteBreeding saves it again.
    /// </summary>
    [HideInInspector]public int RoomPercent;
    /// <summary>
    /// Sized to two in Initialize. Index 0 is the cat on the left pad and index 1 the cat on the
    /// right; the start methods save their Code values.
    /// </summary>
    [HideInInspector]public ShelfCat[] CurrentCats;
    [HideInInspector] public bool IsBreeding;
    /// <summary>
    /// True from a StartBreeding call until HideForRewards. When Show finds it set while IsBreeding
    /// is false, it runs CompleteBreeding to hand out the reward.
    /// </summary>
    [HideInInspector] public bool IsWaiting;
    /// <summary>
    /// TimeGame is the earliest moment ShowMiniGames may open the choice screen; every assignment
    /// pushes it 2 seconds ahead of now.
    /// </summary>
    [HideInInspector] public DateTime TimeStart, TimeEnd, TimeGame;
    /// <summary>
    /// True only when Initialize rebuilt the cats from saved codes. CompleteBreeding then skips
    /// ResetInner on them and clears the flag.
    /// </summary>
    [HideInInspector] public bool Loaded;
    
    private ProbabiltyPanel _probabilityPanel;

    private bool _initialized = false;
    private float _startButtonY0;
    /// <summary>
    /// Filled by CompleteBreeding and used once by ShowReward, which nulls it so that a second call
    /// does nothing.
    /// </summary>
    private Cat[] _reward;
    private bool _heartSpent;
    
    /// <summary>
    /// A pad flag turns false once a cat sits on that pad. Both flags false is what
    /// CheckIfReadyForBreeding needs before it shows the start button.
    /// </summary>
    public bool LeftPadFree = true;
    public bool RightPadFree = true;

    /// <summary>
    /// Static, so every Room shares it. MyStartBreeding and CardStartBreeding flip it on each call
    /// and pick the breed time from its old value.
    /// </summary>
    public static bool Roomisbreeding = false;

    /// <summary>
    /// Invoked at the end of each start method; the default handler only logs.
    /// </summary>
    public static System.Action OnStartBreeding = () => {
        Debug.Log("OnStartBreeding");
    };

    public void Initialize(ProbabiltyPanel probabilityPanel)
    {
        // Each instance runs this setup once; a repeated call returns at once.
        if (_initialized)
            return;
        _probabilityPanel = probabilityPanel;

        // ShowButtonStart bobs the button around this y, so Initialize must run before the button
        // is first shown.
        _startButtonY0 = ButtonStart.transform.position.y;
        TimerObject.Initialize(this);
        TimeGame = DateTime.Now.AddSeconds(2.0);

        IsBreeding = PlayerPrefs.GetInt(RoomName + " Breeding") == 1;
        RoomPercent = PlayerPrefs.GetInt(RoomName + " Percent", 0);
        CurrentCats = new ShelfCat[2];

        // Restore path: TimeEnd is read back from its binary form, both pads are marked taken, and
        // each cat is rebuilt by indexing its saved code into the current book's Cats list.
        // StartBreeding then only sets up visuals, because IsBreeding is already true, so the
        // saved TimeEnd stays.
        if (IsBreeding)
        {
            Loaded = true;
            TimeEnd = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(RoomName + " TimeEnd")));

            RightPadFree = LeftPadFree = false;
            int code = PlayerPrefs.GetInt(RoomName + " Cat left");
            CurrentCats[0] = new ShelfCat { Cat = CatController.Instance.currentBook.Cats[code] };

            code = PlayerPrefs.GetInt(RoomName + " Cat right");
            CurrentCats[1] = new ShelfCat { Cat = CatController.Instance.currentBook.Cats[code] };
            
            StartBreeding();
            CheckJellyWin();
        }
        
        _initialized = true;
    }
    
    void CheckJellyWin()
    {
        // After a jelly win, FinishBreeding runs 0.1 s later and cuts 3600 seconds from the timer.
        if (GameValues.JellyWin)
        {
            Invoke("FinishBreeding", 0.1f);
        }
    }
   

    internal void ShowMiniGames()
    {
        if (ScreenControllerCat.Instance.choiceScreen.gameObject.activeSelf) {
            return;
        }

        if (!IsBreeding)
            return;

        // Nothing opens until the 2 second TimeGame cooldown has passed. Example: 45 s left with a
        // decreasing timer returns early, and 5 s left is blocked by the 10 s rule.
        if (DateTime.Now.CompareTo(TimeGame) > 0) {
            if ((TimeEnd - DateTime.Now).TotalSeconds > 10.0) { // ограничение времени остывания
                if (this.TimerObject._decreasing && (TimeEnd - DateTime.Now).TotalSeconds < 60.0) { // ограничение показа по времени до конца выращивания
                    return;
                }
                ScreenControllerCat.Instance.choiceScreen.Show();
            }
        }
    }

    public void SetBasket(BasketData basket)
    {
        currentBasket = basket;
        Basket.sprite = basket.front;
        BasketBack.sprite = basket.icon;
        // A BoostBooster basket turns on the shop's booster boost, but only when
        // GameValues.BoosterBoosted is not already set.
        if (basket.Boost == BasketBoosters.BoostBooster)
        {
            if (!GameValues.BoosterBoosted)
            {
                ScreenControllerCat.Instance.shop.BoosterPage.BoostBooster();
            }
        }
    }

    public void ShowReward()
    {
        if (_reward == null)
            return;
        HideForRewards();
        ScreenControllerCat.Instance.rewardScreen.Show(_reward);
        _reward = null;
    }

    public void MiniGameWin(int minigameCode)
    {
        // Restarts the cooldown so the choice screen cannot reopen within 2 seconds of a win.
        TimeGame = DateTime.Now.AddSeconds(2.0);

        int shortenBy = 0;
        bool boosted = currentBasket.Boost == BasketBoosters.ReduceTimeMiniGame;
        if (minigameCode == 0) {
            shortenBy = 1500 + (boosted ? 300 : 0);
        }
        if (minigameCode == 1) {
            shortenBy = 1200 + (boosted ? 240 : 0);
        }
        if (minigameCode == 2) {
            shortenBy = 600 + (boosted ? 60 : 0) + ScreenControllerCat.Instance.bubbleGameScreen._time;
        }

        shortenBy = 3600;

        ScreenControllerCat.Instance.choiceScreen.FinishGame();

        TimerObject.ShortenTime(shortenBy);
        SoundPlayer.Instance.PlaySingle(SoundPlayer.Instance.Win);
    }

    public void CloseMiniGame()
    {
        TimeGame = DateTime.Now.AddSeconds(2.0);
    }

    public void CompleteBreeding()
    {
        // For room index 1, with Slot_1_open saved as 1, that slot is opened for one more
        // breeding.
        if (RoomController.Instance.CurrentRoomIndex == 1)
        {
            if (PlayerPrefs.GetInt("Slot_1_open") == 1)
            {
                RoomController.Instance.slotController.Slots[1].OpenSlotForOneBreeding(false);
            }
        }

        IsBreeding = false;
        IsWaiting = true;

        // While the room is hidden only the flags change. Show later sees IsWaiting and calls this
        // method again to give the reward.
        if (!gameObject.activeSelf)
            return;

        GameValues.Playing = false;
        PlayerPrefs.SetInt(RoomName + " Breeding", 0);

        // Collecting less than 23 hours after TimeEnd uses AddCouple, and later uses
        // AddCoupleNewCat. Example: TimeEnd 30 hours ago gives 30 ≥ 23, so AddCoupleNewCat.
        if ((DateTime.Now - TimeEnd).TotalHours < 23) {
            _reward = CatController.Instance.AddCouple(CurrentCats[0], CurrentCats[1]);
        } else {
            _reward = CatController.Instance.AddCoupleNewCat(CurrentCats[0], CurrentCats[1]);
        }
        PlayerPrefs.SetInt(RoomName + " Percent", RoomPercent);
        // Cats rebuilt by Initialize skip ResetInner; cats placed during this session are reset.
        if (!Loaded){
            CurrentCats[0].ResetInner();
            CurrentCats[1].ResetInner();
        }
        Loaded = false;
        
        Shaman.GetComponent<ShamanController>().FinishAnimation();
        LeftPadFree = RightPadFree = true;

        if (gameObject.activeSelf)
        {
            ScreenControllerCat.Instance.choiceScreen.Hide();
            // The top bar stays up only while the shop, book or settings screen is open.
            if (!ScreenControllerCat.Instance.shop.gameObject.activeSelf &&
                !ScreenControllerCat.Instance.bookScreen.gameObject.activeSelf &&
                !ScreenControllerCat.Instance.settings.gameObject.activeSelf)
            {
                ScreenControllerCat.Instance.topBar.Hide();
            }
            // Both pads are free at this point, so this call hides the start button and refreshes
            // the probability panel.
            CheckIfReadyForBreeding();
        }
        
        // amplitude
        Amplitude.Instance.logEvent("breeding_complete", new Dictionary<string, object> {
            { "bookName", BookController.Instance.currentBook._bookName },
            { "CatsOpened", BookController.Instance.currentBook.CatsOpened },
            { "Time", DateTime.Now.Subtract(TimeStart) },
            { "video_watched", UAWrap.WatchedAdFinishBreeding },
            { "bubbles", MiniGamesChoiceScreen.bubblePlayed },
            { "cards", MiniGamesChoiceScreen.cardsPlayed },
            { "paths", MiniGamesChoiceScreen.connectPlayed }
        });
        // The minigame counters and the ad flag are cleared after logging, so the next breeding
        // reports from zero.
        MiniGamesChoiceScreen.ResetGamesCounter();
        UAWrap.WatchedAdFinishBreeding = false;

        TimerObject.gameObject.SetActive(false);
        TimerObject.StopDecreasing();

        ShowGetReward();
    }

    public void Show()
    {
        gameObject.SetActive(true);

        _probabilityPanel.Show(GetCurrentPercent());
        UpdateBoosterState();

        // An active breeding keeps its view, and a finished, unclaimed one is completed. Otherwise
        // the shelf returns and any cats left on the pads are destroyed, so a new pair must be
        // chosen.
        if (IsBreeding)
            return;
        if (IsWaiting)
        {
            CompleteBreeding();
            return;
        }

        LocalShelf.Show();
        if (!LeftPadFree)
        {
            LeftPadFree = true;
            Destroy(CurrentCats[0].gameObject);
            CurrentCats[0] = null;
        }
        if (!RightPadFree)
        {
            RightPadFree = true;
            Destroy(CurrentCats[1].gameObject);
            CurrentCats[1] = null;
        }
        CheckIfReadyForBreeding();
    }

    public void UpdateBoosterState()
    {
        // The booster banner shows only while this room breeds and a booster runs. Update
        // refreshes its text every frame under the same condition.
        if (IsBreeding && BoostersControllerCat.IsBoosting)
        {
            BoosterRegion.SetActive(true);
        }
        else
        {
            BoosterRegion.SetActive(false);
        }
        UpdatePercent();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // Hiding the room also hides the minigame choice screen.
        ScreenControllerCat.Instance.choiceScreen.gameObject.SetActive(false);
    }
    
    public void Update()
    {
        if (IsBreeding && BoostersControllerCat.IsBoosting)
        {
            BoosterTime.text = Localizator.localized("booster").AsFormat(BoostersControllerCat.GetTimeString());
        }
    }
    public void ShowGetReward()
    {
        GR_ImageLight.gameObject.SetActive(true);
        GR_ImageDark.gameObject.SetActive(true);
        GR_Button.SetActive(true);
        GR_MagicLights.SetActive(true);

        // Both images start fully transparent and fade to full alpha over 1 second.
        GR_ImageDark.color = new Color(1, 1, 1, 0);
        GR_ImageDark.DOFade(1, 1);
        GR_ImageLight.color = new Color(1, 1, 1, 0);
        GR_ImageLight.DOFade(1, 1);

        var main = GR_Particles.main;
        // Particle lifetime is stretched to 0.74–13.8 s for the reward; ShowBack sets it back to
        // 0.74–1.8 s.
        main.startLifetime = new ParticleSystem.MinMaxCurve(0.74f, 13.8f);

        // The button drops 5 units and rises to y = 1 in 1 s. On completion its tweens are killed
        // and it bobs 0.15 down and back every 2.5 s, endlessly.
        GR_Button.transform.position -= new Vector3(0, 5);
        GR_Button.transform.DOMoveY(1, 1).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            float y = GR_Button.transform.position.y;
            GR_Button.transform.DOKill(false);
            GR_Button.transform.DOMoveY(y - 0.15f, 2.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        });
        BoosterRegion.SetActive(false);

        if (gameObject.activeSelf)
        {
            // The probability panel is hidden only when the room is active.
            BreedingController.Instance.ProbabiltyPanel.Hide();
        }

        SoundPlayer.Instance.RandomizeSfx(SoundPlayer.Instance.Result);
    }

    public void ShowMagic()
    {
        GR_Particles.gameObject.SetActive(true);
        GR_MagicBasket.SetActive(true);
    }

    public void HideForRewards()
    {
        // Basket, back and button slide to x = 10 over 1 s. The button's tweens are killed first
        // so its endless bob loop stops.
        Basket.transform.DOMoveX(10, 1);
        BasketBack.transform.DOMoveX(10, 1);
        GR_Button.transform.DOKill(false);
        GR_Button.transform.DOMoveX(10, 1);
        HideParticles();
        // Clearing IsWaiting keeps Show from running CompleteBreeding again.
        IsWaiting = false;
    }

    public void ShowBack()
    {
        // Undoes ShowGetReward: the basket slides back, the button returns to its local origin,
        // and the effects are switched off.
        Basket.transform.DOMoveX(0, 1);
        BasketBack.transform.DOMoveX(0, 1);
        GR_Button.transform.localPosition = new Vector3(0,0,0);
        GR_Button.SetActive(false);
        GR_MagicLights.SetActive(false);
        GR_Particles.gameObject.SetActive(false);
        var main = GR_Particles.main;
        main.startLifetime = new ParticleSystem.MinMaxCurve(0.74f, 1.8f);
        GR_MagicBasket.SetActive(false);
        GR_ImageDark.DOFade(0, 1);
        // The dark image is switched off only after the light image's fade ends.
        GR_ImageLight.DOFade(0, 1).OnComplete(() =>
        {
            GR_ImageDark.gameObject.SetActive(false);
        });

        if (VARoom)  //open VA in VA only
        {
            // Saves slot 1 as not bought, locks it in the shop, and switches to room 0 instead of
            // showing this room again.
            PlayerPrefs.SetInt("Slot Bought " + 1, 0);
            ScreenControllerCat.Instance.shop.SlotsGrid.LockSlot(1);
            RoomController.Instance.ShowRoom(0);
        }
        else
        {
            Show();
        }        
        // Both pads are enabled again on either branch.
        FreeObjects();
    }

    public void ShowBooks()
    {
        ScreenControllerCat.Instance.bookScreen.Show();
        ScreenControllerCat.Instance.topBar.HideBook();
        LocalShelf.SetVisible(false);
        SoundPlayer.Instance.RandomizeSfx(SoundPlayer.Instance.Button);
    }

    public void BringBackParticles()
    {
        // Particles come back if breeding is under way, judged by memory or by the saved RoomName
        // + " Breeding" flag.
        if (IsBreeding)
        {
            GR_Particles.gameObject.SetActive(true);
        }
        else
        {
            if (PlayerPrefs.GetInt(RoomName + " Breeding", 0) == 1)
            {
                GR_Particles.gameObject.SetActive(true);
            }
        }
    }

    public void HideParticles()
    {
        GR_Particles.gameObject.SetActive(false);
    }

    public void FinishBreeding()
    {
        // Cuts 3600 seconds from the remaining time; CheckJellyWin schedules it after a jelly win.
        TimerObject.ShortenTime(3600);
    }

    public void FreeObjects()
    {
        SelectPadLeft.gameObject.SetActive(true);
        SelectPadRight.gameObject.SetActive(true);
    }

    public int GetCurrentPercent()
    {
        // Returns the constant 100, which Show, UpdatePercent and CheckIfReadyForBreeding pass to
        // the probability panel.
        return 100;
    }

    public void UpdatePercent()
    {
        _probabilityPanel.Show(GetCurrentPercent());
    }

    public void IncreasePercent()
    {
        // Example: RoomPercent 10 with an incrementor of 5 gives 15, which is saved at once.
        RoomPercent += GameValues.ProbabilityPercentIncrementor;
        PlayerPrefs.SetInt(RoomName + " Percent", RoomPercent);
    }

    public void CheckIfReadyForBreeding()
    {
        // Does nothing while a breeding runs.
        if (IsBreeding)
            return;

        // With both pads taken, the book-over panel opens when every cat of the current book is
        // opened, the book name is not "3", and no reward is waiting.
        if (!LeftPadFree && !RightPadFree && BookController.Instance.currentBook._bookName != "3" &&
            BookController.Instance.currentBook.CatsOpened == BookController.Instance.currentBook.Cats.Count && !IsWaiting)
        {
            ScreenControllerCat.Instance.bookIsOverPanel.Show();
        }

        _probabilityPanel.Show(GetCurrentPercent());
        if (!LeftPadFree && !RightPadFree) {
            ShowButtonStart();
        } else {
            ButtonStart.SetActive(false);
        }
    }

    void ShowButtonStart() {
        ButtonStart.SetActive(true);
        // Killing earlier tweens keeps repeated calls from stacking loops. The button rises 0.15
        // above _startButtonY0 over 1.5 s and back, endlessly.
        ButtonStart.transform.DOKill(false);
        ButtonStart.transform.DOMoveY(_startButtonY0 + 0.15f, 1.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    void UpdateLevelText()
    {
        var level = LevelPackagesData.GetCurrentLevelIndex();
        // The label is optional; without it the level index is read but not shown.
        if (ButtonStartLevelLabel != null) {
            ButtonStartLevelLabel.text = $"{Localizator.localized("level")} {level}";
        }
    }

    public void StartMatch3Card()
    {
        // With no heart, only the add-hearts prompt and an analytics event happen. Otherwise
        // StartJellyScene opens the level and spends the heart.
        if (ResourcesData.GetCurrencyAmount(CurrencyType.Heart) < 1) 
        {
            ScreenControllerCat.Instance.topBar.AddHearts();
            Amplitude.Instance.logEvent("JellyGame_notEnoughHearts", new Dictionary<string, object> {
                { "bookName", BookController.Instance.currentBook._bookName },
                { "CatsOpened", BookController.Instance.currentBook.CatsOpened }
            });

            return;
        }

        StartJellyScene();
    }

    public void StartBreedingMatch3()
    {
        // With no heart, this prompts and returns before any sound or animation.
        if (ResourcesData.GetCurrencyAmount(CurrencyType.Heart) < 1) 
        {
            ScreenControllerCat.Instance.topBar.AddHearts();
            return;
        }

        ServiceLocator.MusicController.PlayClick();

        // When the book has more than two opened cats, the heart is paid here and the essence
        // flies; its 2 s scale tween calls Magic. With fewer opened cats, breeding starts at once.
        if (BookController.Instance.currentBook.CatsOpened > 2)
        {
            ResourcesData.SpendCurency(CurrencyType.Heart, 1);
            // This is the heart of the level that MyStartBreeding opens, when it opens one.
            _heartSpent = !Roomisbreeding;
            MyTimer.StartCustomeTimer(MyTimer.heartKey);

            if (ResourcesData.GetCurrencyAmount(CurrencyType.Heart) < 1) {
                // If this spend empties the balance, the top bar gets the full refill time,
                // maxHearts × heartRestorePeriod.
                ScreenControllerCat.Instance.topBar.NotifyFullEssence(GameValues.maxHearts * MyTimer.heartRestorePeriod);
            }

            flyingEssence.gameObject.SetActive(true);

            flyingEssence.DOKill(false);
            flyingEssence.DORotate(Vector3.forward * 360, 2, RotateMode.FastBeyond360);
            flyingEssence.DOScale(Vector3.one * 0, 2).OnComplete(Magic);
            flyingEssence.DOMove(flyingEssenceTarget.position, 1).SetEase(
              Ease.OutSine, 1);
        }
        else
        {
            MyStartBreeding();
        }

        ButtonStart.transform.DOKill(false);
        // On both paths the start button shrinks to zero over 2 s.
        ButtonStart.transform.DOScale(Vector3.zero, 2).SetEase(Ease.OutCirc);
    }

    void Magic()
    {
        // The essence is hidden and reset to its start position and full size so it can fly again.
        // The particle then plays at the target, and breeding starts 1 s later.
        flyingEssence.gameObject.SetActive(false);
        flyingEssence.position = flyingEssenceStart.position;
        flyingEssence.localScale = Vector3.one;
        flyingEssenceParticle.transform.position = flyingEssenceTarget.position;
        flyingEssenceParticle.Play();
        Invoke("MyStartBreeding", 1);
    }

    public void MyStartBreeding()
    {
        SelectPadLeft.gameObject.SetActive(false);
        SelectPadRight.gameObject.SetActive(false);
        LocalShelf.SetVisible(false);

        Shaman.gameObject.SetActive(true);
        Shaman.GetComponent<ShamanController>().StartAnimation();
        ShowMagic();

        TimerObject.gameObject.SetActive(true);

        // 216000 s is 60 hours. If the shared flag is false, this call gets 60 hours, sets the
        // flag and opens the level 3 s later. If the flag is true, it gets 0 s, so TimeEnd equals
        // TimeStart, and the flag is cleared.
        int breedTime = 216000;
        if (Roomisbreeding) {
            breedTime = 0;
            Roomisbreeding = false;

        } else {
            Roomisbreeding = true;
            Invoke(nameof(StartJellyScene), 3);
        }

        TimeStart = DateTime.Now;
        TimeEnd = TimeStart.AddSeconds(breedTime);
        // These are the keys Initialize reads to restore the breeding on the next launch.
        PlayerPrefs.SetInt(RoomName + " Breeding", 1);
        PlayerPrefs.SetString(RoomName + " TimeEnd", TimeEnd.ToBinary().ToString());
        PlayerPrefs.SetInt(RoomName + " Cat left", CurrentCats[0].Code);
        PlayerPrefs.SetInt(RoomName + " Cat right", CurrentCats[1].Code);

        OnStartBreeding();
    }

    public void CardStartBreeding()
    {
        // Same timing, flag toggling and saving as MyStartBreeding, without the shaman, magic or
        // timer visuals.
        SelectPadLeft.gameObject.SetActive(false);
        SelectPadRight.gameObject.SetActive(false);
        LocalShelf.SetVisible(false);

        int breedTime = 216000;
        if (Roomisbreeding) {
            breedTime = 0;
            Roomisbreeding = false;

        } else {
            Roomisbreeding = true;
            Invoke(nameof(StartJellyScene), 3);
        }

        TimeStart = DateTime.Now;
        TimeEnd = TimeStart.AddSeconds(breedTime);
        PlayerPrefs.SetInt(RoomName + " Breeding", 1);
        PlayerPrefs.SetString(RoomName + " TimeEnd", TimeEnd.ToBinary().ToString());
        PlayerPrefs.SetInt(RoomName + " Cat left", CurrentCats[0].Code);
        PlayerPrefs.SetInt(RoomName + " Cat right", CurrentCats[1].Code);

        OnStartBreeding();
    }

    void StartJellyScene()
    {
        ScreenController.Show<LevelPopup>();
        // Spends one heart without checking the balance first, unless the breeding start that
        // opened the level has spent it.
        if (_heartSpent)
            _heartSpent = false;
        else
            ResourcesData.SpendCurency(CurrencyType.Heart, 1);
        // Restarts the heart restore timer and saves player data before the low-balance notice and
        // the analytics event.
        MyTimer.StartCustomeTimer(MyTimer.heartKey);
        PlayerData.Save();

        if (ResourcesData.GetCurrencyAmount(CurrencyType.Heart) < 1) {
            ScreenControllerCat.Instance.topBar.NotifyFullEssence(GameValues.maxHearts * MyTimer.heartRestorePeriod);
        }

        Amplitude.Instance.logEvent("JellyGame_start", new Dictionary<string, object>
        {
            { "bookName", BookController.Instance.currentBook._bookName },
            { "CatsOpened", BookController.Instance.currentBook.CatsOpened }
        });
    }

    public void StartBreeding()
    {
        SelectPadLeft.gameObject.SetActive(false);
        SelectPadRight.gameObject.SetActive(false);
        ButtonStart.SetActive(false);
        LocalShelf.SetVisible(false);
        Shaman.gameObject.SetActive(true);
        Shaman.GetComponent<ShamanController>().StartAnimation();

        TimerObject.gameObject.SetActive(true);

        ShowMagic();

        // When Initialize restores a saved breeding, IsBreeding is already true, so only the
        // visuals are set up and the saved TimeEnd stays.
        if (IsBreeding)
            return;

        IsBreeding = true;
        IsWaiting = true;

        int breedTime = BreedingController.Instance.GetBreedTime() ;
        // A ReduceTimeBreeding basket takes 420 s off; for example, 1800 s becomes 1380 s.
        if (currentBasket.Boost == BasketBoosters.ReduceTimeBreeding)
        {
            breedTime -= 420;
        }
        TimeStart = DateTime.Now;
        TimeEnd = TimeStart.AddSeconds(breedTime);

        PlayerPrefs.SetInt(RoomName + " Breeding", 1);
        PlayerPrefs.SetString(RoomName + " TimeEnd", TimeEnd.ToBinary().ToString());
        PlayerPrefs.SetInt(RoomName + " Cat left", CurrentCats[0].Code);
        PlayerPrefs.SetInt(RoomName + " Cat right", CurrentCats[1].Code);
        // The saved keys match the ones Initialize reads; then the breeding controller is notified
        // and the booster banner is updated.
        BreedingController.Instance.NotifyNewCat();
        UpdateBoosterState();

        OnStartBreeding();
    }
}
