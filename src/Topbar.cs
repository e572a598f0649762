/*
 * Drives the top bar. It loads saved money and diamonds into GameValues, shows them and writes
 * them back, slides the bar in or out, swaps the book, shop and back buttons, and shakes tutorial
 * hint badges. A coroutine checks once a second and restores hearts from a saved timer, one per
 * restore period, crediting whole periods missed while away until hearts reach maxHearts. It also
 * schedules and cancels local notifications: id 2 for restored magic and id 1 for the next day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Dordevel.UI;
using Screens;
using Random = UnityEngine.Random;

public class Topbar : MonoBehaviour
{
    public Text MoneyText;
    public Text DiamondText;

    public GameObject BookButton;
    public GameObject ShopButton;
    public GameObject BackButton;
    public GameObject ProgressContaner;
    public Image BookProgress;

    public GameObject ImportantShop;
    public GameObject ImportantBook;

    private bool _active;
    private bool _hiding;

    private Vector2 _activePosition;
    private Vector2 _inactivePosition;
    private RectTransform _transform;

    #region heart

    public GameObject heartButton;
    public Text heartText;

    #endregion
    [HideInInspector] public string heartTime;

    public void Start()
    {
        // On first run only, a missing Money key seeds 0 money and 8 diamonds.
        if (!PlayerPrefs.HasKey("Money"))
        {
            PlayerPrefs.SetInt("Money", 0);
            PlayerPrefs.SetInt("Diamonds", 8);
        }

        var money = PlayerPrefs.GetInt("Money");
        var diamonds = PlayerPrefs.GetInt("Diamonds");

        GameValues.Money = money;
        GameValues.Diamonds = diamonds;

        _transform = GetComponent<RectTransform>();
        _activePosition = _transform.anchoredPosition;
        // The hidden position is a quarter of the bar's height above the shown one, so a 200-unit
        // bar hides 50 units up. The bar starts hidden until Show is called.
        _inactivePosition = _activePosition + new Vector2(0, _transform.rect.height / 4);
        _transform.anchoredPosition = _inactivePosition;

        UpdateBookState();
        UpdateTutorial();

        UpdateUI();

        StartCheckHeartTimer();
        GameValues.NotificationIcon = BreedingController.Instance.NotificationIcon;
    }

    public void UpdateUI()
    {
        // Concatenating with an empty string turns the ints into text.
        MoneyText.text = string.Empty + GameValues.Money;
        DiamondText.text = string.Empty + GameValues.Diamonds;

        // Every UI refresh also saves both values, so code that changes GameValues.Money or
        // Diamonds needs this call to persist them.
        PlayerPrefs.SetInt("Money", GameValues.Money);
        PlayerPrefs.SetInt("Diamonds", GameValues.Diamonds);

        // Reaching 12 diamonds unlocks the shop tutorial, and the key stays set afterwards.
        if (!PlayerPrefs.HasKey("Tutorial Shop") && GameValues.Diamonds >= 12)
            PlayerPrefs.SetInt("Tutorial Shop", 1);

        UpdateTutorial();
    }

    public void UpdateTutorial()
    {
        // A hint badge shakes while its tutorial has started but isn't done, and is hidden once
        // the Done key exists. Before the tutorial starts, the badge is left as it is.
        if (PlayerPrefs.HasKey("Tutorial Book"))
        {
            if (!PlayerPrefs.HasKey("Tutorial Book Done"))
            {
                Tutorial_ShowBookInfo();
            }
            else
            {
                ImportantBook.SetActive(false);
            }
        }

        if (PlayerPrefs.HasKey("Tutorial Shop"))
        {
            if (!PlayerPrefs.HasKey("Tutorial Shop Done"))
            {
                Tutorial_ShowShopInfo();
            }
            else
            {
                ImportantShop.SetActive(false);
            }
        }
    }

    public void Tutorial_ShowShopInfo()
    {
        ImportantShop.SetActive(true);
        // Shakes for 1 second with strength 0.2, vibrato 5 and no randomness, and the final true
        // fades the shake out.
        ImportantShop.transform.DOShakeRotation(1f, 0.2f, 5, 0f, true);
    }

    public void Tutorial_ShowBookInfo()
    {
        ImportantBook.SetActive(true);
        ImportantBook.transform.DOShakeRotation(1f, 0.2f, 5, 0f, true);
    }

    public void ShowSettings()
    {
        ScreenControllerCat.Instance.settings.Show();

        HideBook();

        SoundPlayer.Instance.RandomizeSfx(SoundPlayer.Instance.Button);

    }
    
    public void ShowInApp()
    {
        ScreenControllerCat.Instance.inapp.Show();

        HideBook();

        SoundPlayer.Instance.RandomizeSfx(SoundPlayer.Instance.Button);
    }

    public void ShowProgressContaner()
    {
        ProgressContaner.SetActive(true);
        BookButton.SetActive(true);
        BackButton.SetActive(false);
    }

    /// <summary>
    /// The book and back buttons swap, so one is visible exactly when the other is hidden.
    /// </summary>
    public void HideBook()
    {
        ProgressContaner.SetActive(false);
        BookButton.SetActive(false);
        BackButton.SetActive(true);
    }

    public void HideShop()
    {
        ShopButton.SetActive(false);
    }

    public void ShowShop()
    {
        ShopButton.SetActive(true);
    }

    public void ShowBook()
    {
        BookButton.SetActive(true);
        BackButton.SetActive(false);
        ProgressContaner.SetActive(true);
        UpdateBookState();
    }

    public void UpdateBookState()
    {
        // The fill is opened cats over total cats, so 3 of 12 gives 0.25. The float cast keeps
        // integer division from truncating the result to 0.
        BookProgress.fillAmount = (float)BookController.Instance.currentBook.CatsOpened / CatController.Instance.currentBook.Cats.Count;
        BookProgress.sprite = CatController.Instance.currentBook.Progress;


        UpdateTutorial();

        if (CatController.Instance.currentBook.IsRead)
        {
            BookButton.GetComponent<Image>().sprite = CatController.Instance.currentBook.Read;
        }
        else
        {
            BookButton.GetComponent<Image>().sprite = CatController.Instance.currentBook.NotRead;
        }

    }

    /// <summary>
    /// _hiding false means sliding toward the visible position; Hide sets it true to slide back up.
    /// </summary>
    public void Show()
    {
        _active = true;
        _hiding = false;

        ScreenControllerCat.Instance.roomPanel.SetButtonVisible(true);
    }

    public void Hide()
    {
        // Show and Hide both set _active, so once either has run, Update moves the bar every
        // frame.
        _active = true;
        _hiding = true;

        ScreenControllerCat.Instance.roomPanel.SetButtonVisible(false);
    }

    public void Update()
    {
        if (!_active) return;

        if (_hiding)
        {
            // Lerping by deltaTime times a rate eases the bar toward its target. Hiding uses rate
            // 1 and showing uses rate 5, so at 60 fps showing closes about 8% of the remaining gap
            // per frame and hiding about 1.7%.
            _transform.anchoredPosition = Vector2.Lerp(_transform.anchoredPosition, _inactivePosition, Time.deltaTime * 1);
        }
        else
        {
            _transform.anchoredPosition = Vector2.Lerp(_transform.anchoredPosition, _activePosition, Time.deltaTime * 5);
        }

        // The heart button and counter refresh only while the bar is active.
        AddHeartsButtonVisible();
        UpdateHearts();
    }

    public void AddHearts()
    {
        ScreenController.Show<AddHeartsPopup>();
        Amplitude.Instance.logEvent("UI", new Dictionary<string, object>() { { "buttonTap", "plusHearts" } });
    }

    private void UpdateHearts()
    {
        if (!heartText) return;
        // Shows the current hearts over a fixed 5.
        heartText.text = $"{PlayerData.ResourcesData.GetCurrencyAmount(CurrencyType.Heart)}/5";
    }

    private void AddHeartsButtonVisible()
    {
        // The add-hearts button appears only while a rewarded video is loaded.
        heartButton.SetActive(DordevelLocator.getPlugin().IsRewardedVideoLoaded);
    }

    private void StartCheckHeartTimer()
    {
        StartCoroutine(OrdinaryCheckHeartTimer());
    }

    /// <summary>
    /// Credits every full restore period that passed, e.g. after a long absence, up to maxHearts.
    /// Nothing is added when hearts are already at max or no timer runs.
    /// </summary>
    private void CheckCycles()
    {
        if (PlayerData.ResourcesData.GetCurrencyAmount(CurrencyType.Heart) >= GameValues.maxHearts) return;
        if (!MyTimer.HasCustomeTimer(MyTimer.heartKey))
        {
            return;
        }


        var fullCycles = MyTimer.CustomeTimeGetFullCiclesWithReSetTimer(MyTimer.heartKey);
        // No more than the missing hearts; once full, the timer stops as in OrdinaryCheckHeartTimer.
        var missing = GameValues.maxHearts - PlayerData.ResourcesData.GetCurrencyAmount(CurrencyType.Heart);
        // With maxHearts 5, 2 hearts and 4 full cycles, missing is 3, so 3 hearts are added and
        // the timer stops.
        if (fullCycles >= missing)
        {
            fullCycles = missing;
            MyTimer.StopCustomeTimer(MyTimer.heartKey);
        }
        PlayerData.ResourcesData.AddCurency(CurrencyType.Heart, fullCycles);

    }

    public IEnumerator OrdinaryCheckHeartTimer()
    {
        // needStart decides whether another check is scheduled. When no timer runs, or hearts
        // reach max, the chain of checks ends.
        var needStart = false;
        // Catch-up credit runs first, so if it stops the timer at max, the per-second branch below
        // is skipped.
        CheckCycles();
        if (MyTimer.HasCustomeTimer(MyTimer.heartKey))
        {
            heartTime = MyTimer.GetCustomeTimeInString(MyTimer.heartKey);
            var passedSeconds = MyTimer.GetCustomeTimeInSeconds(MyTimer.heartKey); //pass time
            // After a full period, one heart is added and the timer restarts if hearts are still
            // below max. Otherwise the timer stops and the pending restored-magic notification is
            // cancelled.
            if (passedSeconds >= MyTimer.heartRestorePeriod)//full cicle
            {
                PlayerData.ResourcesData.AddCurency(CurrencyType.Heart,1);
                if (PlayerData.ResourcesData.GetCurrencyAmount(CurrencyType.Heart) < GameValues.maxHearts)//need add to next cicle
                {
                    MyTimer.HardStartCustomeTimer(MyTimer.heartKey);
                    needStart = true;
                }
                else
                {
                    MyTimer.StopCustomeTimer(MyTimer.heartKey);
                    CancelNotifyFullEssence(2);
                }
            }
            else//not full cicle
            {
                needStart = true;
            }
        }
        // The wait uses real time, so the one-second pace holds even when the time scale changes.
        yield return new WaitForSecondsRealtime(1f);
        if (needStart)
        {
            // Each pass starts a fresh coroutine rather than looping, which keeps a single chain
            // running.
            StartCoroutine(OrdinaryCheckHeartTimer());
        }

    }


    public void NotifyFullEssence(int time)
    {
        // Cancelling id 2 first leaves only one restored-magic notification pending, and time is
        // passed through unchanged.
        CancelNotifyFullEssence(2);
        // Russian text is sent for the Russian language and English text for every other language.
        if (Localizator.GetLanguage() != SystemLanguage.Russian)
        {
            LocalNotification.SendNotification(2, time, "Magic restored!", "Let's quickly create new magic cats!",
                        LocalNotification.AndroidSmallIcon.Cat,
                        BreedingController.Instance.NotificationIcon,
                        true,
                        false);
        }
        else
        {
            LocalNotification.SendNotification(2, time, "Магия восстановлена!", "Давай скорее создадим новых волшебных котиков!",
                        LocalNotification.AndroidSmallIcon.Cat,
                        BreedingController.Instance.NotificationIcon,
                        true,
                        false);
        }
    }
    public void CancelNotifyFullEssence(int id)
    {
        LocalNotification.CancelNotification(id);
    }

    public void NotifyNextDay()
    {
        // Uses the same cancel-then-send pattern with id 1, scheduled at MyTimer.nextDay.
        CancelNotifyFullEssence(1);

        if (Localizator.GetLanguage() != SystemLanguage.Russian)
        {
            LocalNotification.SendNotification(1, MyTimer.nextDay, "Cats is waiting for you!", "Let's quickly create new magic cats!",
                        LocalNotification.AndroidSmallIcon.Cat,
                        BreedingController.Instance.NotificationIcon,
                        true,
                        false);
        }
        else
        {
            LocalNotification.SendNotification(1, MyTimer.nextDay, "Котики ждут тебя!", "Давай скорее создадим новых волшебных котиков!",
                        LocalNotification.AndroidSmallIcon.Cat,
                        BreedingController.Instance.NotificationIcon,
                        true,
                        false);
        }
    }
}
