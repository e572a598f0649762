/*
 * Drives the game's side panels through scripted play and checks their rules: language and sound
 * settings, the probability video, the daily reward, rate-us, the sorry screen, the not-enough
 * panel, the booster popups and the reward info window. Play.Start() begins a fresh save, while
 * Play.Start(false) restarts on the saved data, so a value still there after that call was saved.
 * Logged captures console output, which lets a test read lines logged for dialogs, opened links
 * and analytics events. SixCatsOpened and Breed set up the state rate-us needs: six opened cats
 * and a reward just taken.
 */
using System;
using System.IO;
using CoreMechanincs.Boosters;
using Dordevel;
using UnityEngine;
using Xunit;

public class PanelTests
{
    [Fact]
    public void SettingsSwitchTheLanguageBothWaysMuteForTheNextStartAndOpenTheConsentDialog()
    {
        Play.Start();
        Play.FinishComic();
        // Each press of the language button swaps the language, which the first book's cat name
        // reflects. The second press below swaps it back.
        Play.Run("call Topbar ShowSettings", "call Settings PressLanguageButton", "call ScreenController Back", "call MainScreen ShowBooks");
        Assert.Contains("Name: \"Бисквит\"", Play.Run("show Books/Book/Cats/Cat0"));
        Play.Run("call ScreenController Back", "call Topbar ShowSettings", "call Settings PressLanguageButton", "call ScreenController Back", "call MainScreen ShowBooks");
        Assert.Contains("Name: \"Biscuit\"", Play.Run("show Books/Book/Cats/Cat0"));

        // ToggleSound mutes the effects source at once.
        Play.Run("call ScreenController Back", "call Topbar ShowSettings", "call Settings ToggleSound");
        Assert.True(Play.Get<AudioSource>("Sound/efxSource").mute);
        // GDPR settings log that the consent dialog was shown. OpenNoAdsPopup opens its popup and
        // closes Settings.
        var log = Logged(() => Play.Run("call Settings ToggleGDPRSettings", "call Settings OpenNoAdsPopup"));
        Assert.Contains("PolicyChecker: dialog shown", log);
        Assert.True(Commands.Find("NoAdsPopup").activeSelf);
        Assert.False(Commands.Find("Settings").activeSelf);

        // After the restart both sources are still muted, so the mute was saved, and the music
        // source is muted too.
        Play.Start(false);
        Assert.True(Play.Get<AudioSource>("Sound/efxSource").mute);
        Assert.True(Play.Get<AudioSource>("Music/musicSource").mute);
        Assert.Contains("SoundTab: [ImageEnglishInactive]", Play.Run("call Topbar ShowSettings", "show Settings"));
    }

    [Fact]
    public void ProbabilityVideoRaisesAndSavesTheRoomPercentOnlyWhenAVideoIsLoaded()
    {
        Play.Start();
        Play.FinishComic();
        Play.Run("drag Rooms/Room0/Shelf/ContainerCats/#0 Rooms/Room0/Basket", "call ProbabilityPanel ShowVA");
        Assert.True(Commands.Find("RewardInfoWindow").activeSelf);
        // Opening the video only brings up the reward window. The percent stays 0 until DoMethod
        // confirms.
        Assert.Equal(0, Play.Room(0).RoomPercent);

        Play.Run("call RewardInfoWindow DoMethod", "wait 1.5");
        // A watched video adds 10 percent, which is saved under "Room 0 Percent".
        Assert.Equal(10, Play.Room(0).RoomPercent);
        Assert.Equal(10, PlayerPrefs.GetInt("Room 0 Percent"));

        AdsPlugin.VideoLoaded = false;
        Play.Run("call ProbabilityPanel ShowVA");
        // With no video loaded, the panel's no-internet popup opens and the percent stays at 10.
        Assert.True(Commands.Find("ProbabilityPanel/NotInternetPopup").activeSelf);
        Assert.Equal(10, Play.Room(0).RoomPercent);
    }

    [Fact]
    public void DailyRewardPaysOnceSavesTheDayAndCloses()
    {
        Play.Start();
        // Basic, then premium, then basic again pay only once: 100 coins.
        Play.Run("call DailyScreen ChooseBasic", "call DailyScreen ChoosePremium", "call DailyScreen ChooseBasic");
        Assert.Equal(100, GameValues.Money);
        // The day is not saved yet. It is written after the 1.1 s wait, when the coins text
        // appears.
        Assert.NotEqual(DateTime.Today.DayOfYear, PlayerPrefs.GetInt("Last Day"));

        Assert.Contains("MoneyText: \"+100 coins\"", Play.Run("wait 1.1", "show DailyScreen"));
        Assert.Equal(DateTime.Today.DayOfYear, PlayerPrefs.GetInt("Last Day"));
        Play.Run("wait 3");
        // The screen closes on its own within 3 more seconds without paying again.
        Assert.False(Commands.Find("DailyScreen").activeSelf);
        Assert.Equal(100, GameValues.Money);
    }

    [Fact]
    public void RateUsAfterARewardOpensTheStoreWhenHighAndAsksWhyWhenLow()
    {
        SixCatsOpened();
        // Zeroing the counter lets rate-us open right after the reward that Breed takes.
        GameValues.counterRateUs = 0;
        Breed();
        Assert.True(Commands.Find("RateUs").activeSelf);
        // Five stars log the store link being opened, close the window and save RateUsShown as 1.
        var log = Logged(() => Play.Run("call RateUs ChangeStars 5", "call RateUs Rate"));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.selrarel.cats.breeder", log);
        Assert.False(Commands.Find("RateUs").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("RateUsShown"));

        SixCatsOpened();
        GameValues.counterRateUs = 0;
        Breed();
        // Two stars show the reason window instead, and nothing is saved until a reason is picked.
        Assert.Contains("Star2: [notactiveStar]", Play.Run("call RateUs ChangeStars 2", "call RateUs Rate", "show RateUs"));
        Assert.True(Commands.Find("RateUs/reasonWindow").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("RateUsShown"));
        // Picking reason 1 logs the rating event with that id, then closes the window and saves it
        // as shown.
        Assert.Contains("Amplitude: Rate_us {id=1}", Logged(() => Play.Run("call RateUs ChooseReason 1")));
        Assert.False(Commands.Find("RateUs").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("RateUsShown"));
    }

    [Fact]
    public void SorryScreenFliesOffAndPaysOnlyWhenTheEssenceWasShown()
    {
        Play.Start();
        // Hiding without the essence reward pays nothing, and the screen is gone 2.5 s later.
        Play.Run("call SorryScreen Show", "wait 0.5", "call SorryScreen Hide", "wait 2.5");
        Assert.False(Commands.Find("SorryScreen").activeSelf);
        Assert.Equal(0, GameValues.Money);

        Play.Run("call SorryScreen Show", "call SorryScreen setEssenseReward");
        Assert.True(Commands.Find("SorryScreen/Essense2").activeSelf);
        // With the essence shown, the 1000 coins arrive between 1 s and 2.5 s after Hide, as the
        // screen flies off.
        Play.Run("call SorryScreen Hide", "wait 1");
        Assert.Equal(0, GameValues.Money);
        Play.Run("wait 1.5");
        Assert.False(Commands.Find("SorryScreen").activeSelf);
        Assert.Equal(1000, GameValues.Money);
    }

    [Fact]
    public void AdForCoinsPlaysAfterTheInfoWindowAndThePanelStaysAwayTillHidden()
    {
        Play.Start();
        Play.Run("call NotEnoughPanel Show", "call NotEnoughPanel ShowAd");
        Assert.True(Commands.Find("RewardInfoWindow").activeSelf);
        Assert.Equal(0, GameValues.Money);

        // Confirming plays the ad, which pays 100 coins and closes both the window and the panel.
        Play.Run("call RewardInfoWindow DoMethod");
        Assert.False(Commands.Find("RewardInfoWindow").activeSelf);
        Assert.False(Commands.Find("NotEnoughPanel").activeSelf);
        Assert.Equal(100, GameValues.Money);
        // Show does nothing after the ad until Hide has run. The second ShowAd then pays straight
        // away, with no info window.
        Play.Run("call NotEnoughPanel Show");
        Assert.False(Commands.Find("NotEnoughPanel").activeSelf);
        Play.Run("call NotEnoughPanel Hide", "call NotEnoughPanel Show", "call NotEnoughPanel ShowAd");
        Assert.Equal(200, GameValues.Money);
    }

    [Fact]
    public void BoosterPopupBuysWithDiamondsOrTheAdAndTheInfoPanelSwapsBoosters()
    {
        Play.Start();
        var shown = Play.Run("call Popups/AddBoosterPopup Show Match3Boosters/booster_hammer", "show Popups/AddBoosterPopup");
        Assert.Contains("icon: [booster_hammer]", shown);
        Assert.Contains("price: \"6\"", shown);
        Assert.True(Commands.Find("Popups/AddBoosterPopup/buttonCrystal").activeSelf);
        Play.Run("call Popups/AddBoosterPopup Buy", "wait 0.5");
        // The hammer costs 6 diamonds. 2 remain and are saved, so the save started with 8.
        Assert.Equal(2, GameValues.Diamonds);
        Assert.Equal(2, PlayerPrefs.GetInt("Diamonds"));
        Assert.Equal(1, PlayerData.BoostersData.GetBoosterCount("booster_hammer"));
        Assert.False(Commands.Find("Popups/AddBoosterPopup").activeSelf);

        Play.Run("call Popups/AddBoosterPopup Show Match3Boosters/booster_bomb");
        // With 2 diamonds the bomb popup offers the reward button in place of the crystal button.
        // Buy only shows the not-enough notice.
        Assert.True(Commands.Find("Popups/AddBoosterPopup/buttonReward").activeSelf);
        Assert.False(Commands.Find("Popups/AddBoosterPopup/buttonCrystal").activeSelf);
        Play.Run("call Popups/AddBoosterPopup Buy");
        Assert.True(Commands.Find("Popups/AddBoosterPopup/notEnoughCrystal").activeSelf);
        Assert.Equal(0, PlayerData.BoostersData.GetBoosterCount("booster_bomb"));
        // Watching the ad gives one bomb, and the booster's count text shows it.
        Assert.Contains("countText: \"1\"", Play.Run("call Popups/AddBoosterPopup WatchAd", "show Match3Boosters/booster_bomb"));

        Assert.Contains("boosterText: \"Hammer\"", Play.Run("call BoosterInfoPanel Show Match3Boosters/booster_hammer", "wait 1", "show BoosterInfoPanel"));
        // Showing a second booster while the panel is open swaps its text and image.
        var swapped = Play.Run("call BoosterInfoPanel Show Match3Boosters/booster_bomb", "wait 1", "show BoosterInfoPanel");
        Assert.Contains("boosterText: \"Bomb\"", swapped);
        Assert.Contains("boosterImage: [booster_bomb]", swapped);
        Play.Run("call BoosterInfoPanel Hide", "wait 0.6");
        Assert.False(Commands.Find("BoosterInfoPanel").activeSelf);

        // Short of diamonds and without a video, the diamond button stays and Buy says so.
        AdsPlugin.VideoLoaded = false;
        Play.Run("call Popups/AddBoosterPopup Show Match3Boosters/booster_shuffle");
        Assert.True(Commands.Find("Popups/AddBoosterPopup/buttonCrystal").activeSelf);
        Assert.False(Commands.Find("Popups/AddBoosterPopup/buttonReward").activeSelf);
    }

    [Fact]
    public void RateUsSkipsTwiceNeedsSixCatsAndNeverComesBackOnceAnswered()
    {
        Play.Start();
        Play.Run("call RateUs Show");
        // One Show without six cats leaves the counter at 2 and opens nothing.
        Assert.Equal(2, GameValues.counterRateUs);

        SixCatsOpened();
        // With six cats, two Shows are skipped and the third opens the window, saving RateUsStep
        // as 1.
        Play.Run("call RateUs Show", "call RateUs Show");
        Assert.False(Commands.Find("RateUs").activeSelf);
        Play.Run("call RateUs Show");
        Assert.True(Commands.Find("RateUs").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("RateUsStep"));
        // After Close, the next Show stays closed.
        Play.Run("call RateUs Close", "call RateUs Show");
        Assert.False(Commands.Find("RateUs").activeSelf);

        Play.Run("call RateUs ChooseReason 0");
        // Once a reason has been chosen, the window stays shut even after a restart with the
        // counter at 0.
        Play.Start(false);
        GameValues.counterRateUs = 0;
        Play.Run("call RateUs Show");
        Assert.False(Commands.Find("RateUs").activeSelf);
    }

    [Fact]
    public void RewardInfoWindowShowsOnceAnInstallEvenWhenClosedUnconfirmed()
    {
        Play.Start();
        // Closing the window without confirming pays nothing.
        Play.Run("call NotEnoughPanel ShowAd", "call RewardInfoWindow Close");
        Assert.Equal(0, GameValues.Money);

        // After the restart the window is skipped and ShowAd pays 100 at once, so having shown it
        // once was saved.
        Play.Start(false);
        Play.Run("call NotEnoughPanel ShowAd");
        Assert.False(Commands.Find("RewardInfoWindow").activeSelf);
        Assert.Equal(100, GameValues.Money);
    }

    /// <summary>
    /// A fresh save whose first book has six cats opened, as many breedings leave it.
    /// </summary>
    static void SixCatsOpened()
    {
        Play.Start();
        // "Book 1" plus i builds the keys "Book 12" to "Book 15", which are set to 1 alongside the
        // opened count of 6.
        PlayerPrefs.SetInt("Book 1 Opened", 6);
        for (int i = 2; i < 6; i++)
            PlayerPrefs.SetInt("Book 1" + i, 1);
        // Restarts on these prefs so the game loads them, then finishes the comic so the main
        // screen is reachable.
        Play.Start(false);
        Play.FinishComic();
    }

    /// <summary>
    /// Two shelf cats bred in room 0 until due, and the reward taken.
    /// </summary>
    static void Breed()
    {
        Play.Run("drag Rooms/Room0/Shelf/ContainerCats/#0 Rooms/Room0/Basket", "drag Rooms/Room0/Shelf/ContainerCats/#0 Rooms/Room0/Basket",
            "call Rooms/Room0 StartBreeding");
        // Moving the end one second into the past makes the breeding due, so the reward can be
        // shown.
        Play.Room(0).TimeEnd = DateTime.Now.AddSeconds(-1);
        Play.Run("wait 1", "call Rooms/Room0 ShowReward");
        // Five Next calls step through the reward screen, and the 6 s wait lets it finish before
        // the rewards are taken.
        for (int i = 0; i < 5; i++)
            Play.Run("call RewardScreen Next");
        Play.Run("wait 6", "call RewardScreen GetRewards");
    }

    static string Logged(Action action)
    {
        var log = new StringWriter();
        var console = Console.Out;
        // Swaps Console.Out for a StringWriter while the action runs. The finally block puts it
        // back even if the action throws, and everything written is returned.
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
