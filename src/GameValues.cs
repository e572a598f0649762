using UnityEngine;

/// <summary>
/// The game's shared values. Money and Diamonds refresh the top bar when set; Topbar.UpdateUI
/// shows and saves them, and Topbar.Start loads them from PlayerPrefs.
/// </summary>
public static class GameValues
{
    private static int _money;
    private static int _diamonds;

    public static bool NoAds;
    public static bool Playing;
    public static bool JellyWin;
    public static bool BoosterBoosted;
    public static int CurrentBooster;

    public static int maxHearts = 5;
    public static bool showCheats = false;
    public static int catRewardMaxCount = 4;
    public static int counterRateUs = 2;
    public static int ProbabilityPercentIncrementor = 10;

    public static Texture2D NotificationIcon;

    public static int Money
    {
        get { return _money; }
        set
        {
            _money = value;
            UpdateTopBar();
        }
    }

    public static int Diamonds
    {
        get { return _diamonds; }
        set
        {
            _diamonds = value;
            UpdateTopBar();
        }
    }

    public static int SessionsNumber
    {
        get { return PlayerPrefs.GetInt("SessionsNumber", 0); }
        set { PlayerPrefs.SetInt("SessionsNumber", value); }
    }

    /// <summary>
    /// Spends the price and answers true when there are enough diamonds; otherwise changes nothing.
    /// </summary>
    public static bool TryBuyFromDiamonds(int price)
    {
        if (Diamonds < price)
            return false;
        Diamonds -= price;
        return true;
    }

    /// <summary>
    /// Without a scene (or before the top bar exists) only the value changes.
    /// </summary>
    private static void UpdateTopBar()
    {
        var screens = ScreenControllerCat.Instance;
        if (screens != null && screens.topBar != null)
            screens.topBar.UpdateUI();
    }
}
