/*
 * Starts a game session. It initializes settings, rooms and shop, then opens the first-launch,
 * daily or new-book screens that the saved preferences call for, and counts runs and sessions.
 * Back returns from whichever screen is current to the main screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenControllerCat : MonoBehaviour {

    private static ScreenControllerCat _instance;

    public static ScreenControllerCat Instance
    {
        get
        {
            // instance is not set yet
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScreenControllerCat>();
            }

            return _instance;
        }
    }
    
	public ScreenBase currentScreen;
    public MainScreen mainScreen;
    public MiniGamesChoiceScreen choiceScreen;
    public CardController gameScreen;
    public MiniGames.Connect.MapController connectGameScreen;
    public BubbleUI bubbleGameScreen;
    public NewBookPanel NewBookPanel;
    public RewardScreen rewardScreen;
    public BookScreen bookScreen;
    public Topbar topBar;
    public SettingsScreen settings;
    public InappScreen inapp;
    public ComicScreen comicScreen;
    public DailyScreen dailyScreen;
    public ShopScreen shop;
    public RoomsPanel roomPanel;
    public SorryScreen sorryScreen;
    public BookIsOverPanel bookIsOverPanel;
    public RewardInfoWindow rewardInfoWindow;
    public RateUs RateUsWindow;
    public GameObject chest;
    public GameObject NoNet;
    
    public void Start()
	{
	    PlayerPrefs.SetInt("Slot Bought 0", 0);
        settings.Initialize();
        RoomController.Instance.Initialize();
	    Dordevel.DordevelLocator.getPlugin().HideBanner();
	    shop.Initialize();
        // The run counter is read here before it is incremented below, so only the first launch
        // shows the next-day notice.
        if (PlayerPrefs.GetInt("runs", 0) == 0)
        {
            Instance.topBar.NotifyNextDay();
        }
        Instance.mainScreen.Tutorial_ShowCat();
        Instance.chest.SetActive(true);
        // A missing key reads as 0, which never equals a day of year (1 to 366), so the daily
        // screen shows when no day is stored.
        if (PlayerPrefs.GetInt("Last Day") != System.DateTime.Today.DayOfYear)
        {
            dailyScreen.Show();
        }
        
        topBar.Show();

        if (BookController.Instance.Books[0].CatsOpened >= BookController.Instance.Books[0].Cats.Count)
        {
            // The key is written before panel 1 is shown, so the prompt appears once after the
            // first book's cats are all opened.
            if (!PlayerPrefs.HasKey("Bought Book 2"))
            {
                PlayerPrefs.SetInt("Bought Book 2", 1);
                NewBookPanel.Instance.Show(1);
            }
        }
        var runs = PlayerPrefs.GetInt("runs", 0);
        runs++;
        PlayerPrefs.SetInt("runs", runs);
        // The post-increment logs the session number before it is raised.
        Amplitude.Instance.logEvent("session_start", new Dictionary<string, object> { { "SessionsNumber", GameValues.SessionsNumber++ } });
    }

    public void Back()
    {
        // currentScreen must be set before Back is called.
        currentScreen.Hide();
        mainScreen.Show();
        topBar.ShowBook();
    }

    void OnApplicationFocus(bool hasFocus)
    {
    }
    
    void OnApplicationPause(bool pauseStatus)
    {
    }
    
    void OnApplicationQuit()
    {
    }

	
}
