// Test helper: starts the host's scene on a fresh or kept save and drives it through the host's commands.
using System;
using System.Linq;
using Dordevel;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>
    /// Loads the scene as the host does and runs its first frames; a first run starts from an
    /// empty save, a later one keeps what PlayerPrefs hold.
    /// </summary>
    public static void Start(bool firstRun = true)
    {
        if (firstRun)
            PlayerPrefs.DeleteAll();
        GameValues.Playing = GameValues.JellyWin = GameValues.BoosterBoosted = GameValues.NoAds = false;
        GameValues.CurrentBooster = 0;
        GameValues.counterRateUs = 2;
        BoostersControllerCat.IsBoosting = false;
        BoostersControllerCat.EndTime = default;
        global::Room.Roomisbreeding = false;
        UAWrap.WatchedAdFinishBreeding = false;
        MiniGamesChoiceScreen.ResetGamesCounter();
        AdsPlugin.VideoLoaded = true;
        PolicyChecker.Consent = null;
        LocalNotification.Pending.Clear();
        Engine.Exceptions.Clear();
        Scene.Build();
        Scene.Frames(0.1f);
    }

    /// <summary>
    /// Runs host commands, one a line, and fails on a command's error or a script's exception.
    /// </summary>
    public static string Run(params string[] commands)
    {
        var output = string.Join("\n", commands.Select(Commands.Run));
        Assert.DoesNotContain("Exception", output);
        Assert.Empty(Engine.Exceptions);
        return output;
    }

    /// <summary>
    /// Swipes through the intro comic to its last page, room 0.
    /// </summary>
    public static void FinishComic()
    {
        for (int page = 1; page <= 3; page++)
            Run("call ComicScreen/Comic set_horizontalNormalizedPosition " + page / 3f, "call ComicScreen/Comic OnEndDrag", "wait 2");
    }

    public static T Get<T>(string path) where T : Component => Commands.Find(path).GetComponent<T>();

    public static Room Room(int index) => RoomController.Instance.Rooms[index];
}
