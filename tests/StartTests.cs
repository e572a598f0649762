/*
 * Checks game start-up. Play.Start() sets up a first run, while Play.Start(false) restarts and
 * keeps PlayerPrefs seeded beforehand, which is how a later run is simulated. The tests also step
 * through the opening comic and check that the top bar follows and saves the diamond and money
 * values.
 */
using System;
using Dordevel;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartSetsUpRoomsShelfTopBarAndDailyScreen()
    {
        Play.Start();
        var output = Play.Run("show Topbar", "show DailyScreen", "show Chest");

        // A first run starts with 0 money and 8 diamonds, with two cats on room 0's shelf and the
        // daily screen shown. It schedules notification 1, counts one run and points the finger
        // hint somewhere.
        Assert.Contains("MoneyText: \"0\"", output);
        Assert.Contains("DiamondText: \"8\"", output);
        Assert.Contains("DailyScreen (active)", output);
        Assert.Contains("Chest (active)", output);
        Assert.Equal(2, Play.Room(0).LocalShelf.ContainerCats.childCount);
        Assert.True(LocalNotification.Pending.ContainsKey(1));
        Assert.Equal(1, PlayerPrefs.GetInt("runs"));
        Assert.Equal(0, GameData.instance.baskets.IndexOf(Play.Room(0).currentBasket));
        Assert.NotEqual(Vector3.zero, Finger.Instance.SlideStart);
    }

    [Fact]
    public void LaterStartRestoresSoundBasketsAndTodaysRewardAndSkipsTheTutorial()
    {
        Play.Start();
        PlayerPrefs.SetInt("sound mute", 1);
        PlayerPrefs.SetInt("Basket in room 0", 1);
        // Storing today's DayOfYear marks the daily reward as already taken, so the daily screen
        // stays hidden.
        PlayerPrefs.SetInt("Last Day", DateTime.Today.DayOfYear);
        PlayerPrefs.SetInt("Tutorial Moving Cats", 1);
        // Pending is cleared before the restart, so the check for notification 1 sees only what
        // the later start schedules.
        LocalNotification.Pending.Clear();
        Play.Start(false);

        Assert.Equal(GameData.instance.baskets[1], Play.Room(0).currentBasket);
        Assert.True(Play.Get<AudioSource>("Sound/efxSource").mute);
        Assert.True(Play.Get<AudioSource>("Music/musicSource").mute);
        Assert.False(Commands.Find("DailyScreen").activeSelf);
        Assert.False(LocalNotification.Pending.ContainsKey(1));
        Assert.Equal(2, PlayerPrefs.GetInt("runs"));
        // "Tutorial Moving Cats" is already set, so the finger hint is never given a start point.
        Assert.Equal(Vector3.zero, Finger.Instance.SlideStart);
    }

    [Fact]
    public void ComicSnapsPageByPageAndGivesRoomZeroBack()
    {
        Play.Start();
        var room = Play.Room(0).transform;
        // While the comic runs, room 0 sits under "Content". After the comic it is moved back
        // under "Rooms".
        Assert.Equal("Content", room.parent.name);
        Play.Run("wait 3.2");
        Assert.False(Commands.Find("ComicScreen/fakeLoading").activeSelf);

        // A swipe too short to count leaves the page as it is.
        Play.Run("call ComicScreen/Comic set_horizontalNormalizedPosition 0.01", "call ComicScreen/Comic OnEndDrag", "wait 2");
        Assert.Equal("Content", room.parent.name);
        Play.FinishComic();

        Assert.Equal("Rooms", room.parent.name);
        Assert.True(Commands.Find("Chest").activeSelf);
        // After the comic the finger hint ends on room 0's basket.
        Assert.Equal(Play.Room(0).Basket.transform.position, Finger.Instance.SlideEnd);
        Play.Run("call ComicScreen ShowBookComic");
        // English is active, so the book comic shows the English page BookEn1.
        Assert.Contains("[BookEn1]", Play.Run("show ComicScreen"));
    }

    [Fact]
    public void TopBarFollowsAndSavesDiamondsAndShowsTheShopHintAtTwelve()
    {
        Play.Start();
        Play.FinishComic();
        Assert.False(Commands.Find("Topbar/ImportantShop").activeSelf);

        // Reaching 12 diamonds turns on the ImportantShop hint.
        GameValues.Diamonds = 12;
        GameValues.Money = 40;

        Assert.Contains("DiamondText: \"12\"", Play.Run("show Topbar"));
        Assert.True(Commands.Find("Topbar/ImportantShop").activeSelf);
        // After a restart the money still shows 40, so the value was saved.
        Play.Start(false);
        Assert.Contains("MoneyText: \"40\"", Play.Run("show Topbar"));

        Play.Run("call Topbar ShowSettings");
        Assert.True(Commands.Find("Settings").activeSelf);
        Assert.False(Commands.Find("Topbar/BookButton").activeSelf);
    }
}
