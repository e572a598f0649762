/*
 * Works out how long a breeding takes, schedules new-cat notifications in English or Russian, and
 * each frame watches every room's breeding timer. Update completes a room once its end time has
 * passed, and otherwise offers mini-games in the room on screen. MiniGameWin hands a won mini-game
 * to the current room. State is shared through the RoomController and BookController singletons
 * and the static GameValues flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BreedingController : MonoBehaviour
{
    private static BreedingController _instance;

    /// <summary>
    /// Finds the controller in the scene on first use and caches it. Unity's null check also treats
    /// a destroyed instance as missing, so the lookup runs again.
    /// </summary>
    public static BreedingController Instance
    {
        get
        {
            // instance is not set yet
            if (_instance == null)
            {
                _instance = FindObjectOfType<BreedingController>();
            }

            return _instance;
        }
    }


    public ProbabiltyPanel ProbabiltyPanel;
    public Texture2D NotificationIcon;
    
    /// <summary>
    /// Booster 1 scales the base time by 0.8, or by 0.75 with a BoostBooster basket. A
    /// ReduceTimeBreeding basket subtracts 7 instead, since a basket holds one boost. The float
    /// result is truncated, so 0.8 × 57 = 45.6 gives 45.
    /// </summary>
    public int GetBreedTime()
    {
        float boostMultiplier = 1;
        int boostTime = 0;
        if (BoostersControllerCat.IsBoosting && GameValues.CurrentBooster == 1)
        {
            boostMultiplier = (0.8f);
            if (RoomController.Instance.CurrentRoom.currentBasket.Boost == BasketBoosters.BoostBooster)
            {
                boostMultiplier = 0.75f;
            }
        }
        if (RoomController.Instance.CurrentRoom.currentBasket.Boost == BasketBoosters.ReduceTimeBreeding)
        {
            boostTime = 7;
        }

        // On book "1" the multiplier is ignored. With exactly two cats opened in the cat
        // controller's current book, the time is a fixed 10 minus any basket reduction; otherwise
        // it is the base time minus that reduction.
        if (BookController.Instance.currentBook._bookName != "1")
        {
            return (int) (boostMultiplier * MyTimer.breedTime - boostTime);
        }
        else
        {
            if (CatController.Instance.currentBook.CatsOpened == 2)
            {
                return 10 - boostTime;
            }
            else
            {
                return MyTimer.breedTime - boostTime;
            }
        }
    }

    public void NotificateMe()
    {
        if (Dordevel.Localizator.GetLanguage() != SystemLanguage.Russian)
        {
            LocalNotification.SendNotification(1, 86400, "A new cat!",
                "I think there might be a new cat! Quick, go look at the results",
                LocalNotification.AndroidSmallIcon.Cat, NotificationIcon);
        }
        else
        {
            LocalNotification.SendNotification(1, 86400, "Новый кот!",
                "Мне кажется, у тебя может быть новый котик! Скорее посмотри!",
                LocalNotification.AndroidSmallIcon.Cat, NotificationIcon);
        }
    }

    public void NotifyNewCat()
    {
        // Id 2 is cancelled before it is scheduled again, and its delay is the unboosted base time
        // rather than GetBreedTime.
        LocalNotification.CancelNotification(2);
        if (Dordevel.Localizator.GetLanguage() != SystemLanguage.Russian)
        {
            LocalNotification.SendNotification(2, MyTimer.breedTime, "A new cat!",
                "I think there might be a new cat! Quick, go look at the results",
                LocalNotification.AndroidSmallIcon.Cat, NotificationIcon);
        }
        else
        {
            LocalNotification.SendNotification(2, MyTimer.breedTime, "Новый кот!",
                "Мне кажется, у тебя может быть новый котик! Скорее посмотри!",
                LocalNotification.AndroidSmallIcon.Cat, NotificationIcon);
        }
    }
    
    void Update()
    {
        // The booster's end is checked by its shop page, whose Update runs only while it shows.
        ScreenControllerCat.Instance.shop.BoosterPage.Update();
        foreach (var room in RoomController.Instance.Rooms)
        {
            // Rooms are checked only while GameValues.Playing is false. A finished room is
            // completed and all pending notifications are cancelled. BoosterBoosted is cleared
            // unless that room's basket is BoostBooster.
            if (room.IsBreeding && GameValues.Playing == false)
            {
                if (DateTime.Now.CompareTo(room.TimeEnd) > 0)
                {
                    if (GameValues.JellyWin)
                    {
                        GameValues.JellyWin = false;
                    }
                    room.CompleteBreeding();
                    LocalNotification.CancelAllNotifications();
                    if (room.currentBasket.Boost != BasketBoosters.BoostBooster)
                    {
                        GameValues.BoosterBoosted = false;
                    }
                }
                else
                {
                   // Before the end time, only the room on screen shows its mini-games, and not
                   // while JellyWin is set.
                   if (room == RoomController.Instance.CurrentRoom && !GameValues.JellyWin)
                   {
                       room.ShowMiniGames();
                   }
                }
            }
        }
    }

    public void MiniGameWin(int minigameCode)
    {
        RoomController.Instance.CurrentRoom.MiniGameWin(minigameCode);
        // The panel button is refreshed only after the room has handled the win.
        RoomController.Instance.ProbabiltyPanel.UpdateButton();
    }
}
