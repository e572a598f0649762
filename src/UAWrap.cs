using System;
using Dordevel;
using UnityEngine;

/// <summary>
/// The game's wrapper over the ad plugin's rewarded videos. Instance is the scene's.
/// </summary>
public class UAWrap : MonoBehaviour
{
    private static UAWrap _instance;

    public static UAWrap Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<UAWrap>();
            return _instance;
        }
    }

    /// <summary>
    /// Set when a video finished the current breeding; Room logs and clears it on completion.
    /// </summary>
    public static bool WatchedAdFinishBreeding;

    /// <summary>
    /// Coins a watched video for coins gives.
    /// </summary>
    public static int CoinsForAd = 100;

    public void ShowAd(Action onDone)
    {
        ShowAd(onDone, null, null);
    }

    /// <summary>
    /// The plugin knows no skip: a video that does not end with a reward counts as failed, and
    /// onSkip is kept for the callers' signature.
    /// </summary>
    public void ShowAd(Action onDone, Action onFail, Action onSkip)
    {
        DordevelLocator.getPlugin().ShowRewardedVideoAd(onDone, onFail);
    }

    public void ShowAdCoins()
    {
        ShowAd(() => GameValues.Money += CoinsForAd);
    }

    /// <summary>
    /// A watched video finishes the current room's breeding; otherwise Playing goes back to false
    /// so the breeding can complete by itself.
    /// </summary>
    public void ShowAdFinishBreeding()
    {
        ShowAd(() =>
        {
            WatchedAdFinishBreeding = true;
            RoomController.Instance.CurrentRoom.FinishBreeding();
        }, () => GameValues.Playing = false, null);
    }
}
