/*
 * Runs a shop of timed boosters bought with diamonds. SetBooster opens a confirmation panel,
 * StartBooster charges the price and saves an end time in PlayerPrefs, and Update ends the boost
 * once that time has passed. The static EndTime and IsBoosting are shared state, read by
 * GetTimeString and by rooms through UpdateBoosterState. While a boost runs, Deactivate greys out
 * every shop item; Activate restores them from the sprites cached in _boosterSprites, so Show or
 * Deactivate must run before Activate to fill that cache. LoadBooster rebuilds a saved boost after
 * a restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BoostersControllerCat : MonoBehaviour
{
    /// <summary>
    /// Each shop item needs an Image at child 0, a Text at child 1 and a Button at child 2, and its
    /// index must match the same index in Price.
    /// </summary>
    public GameObject[] ShopItems;
    /// <summary>
    /// Local time at which the running boost ends; it is static so GetTimeString can read it
    /// without an instance.
    /// </summary>
    public static DateTime EndTime;
    public static bool IsBoosting = false;
    public ActivateBoosterPanel Panel;
    public int[] Price;
    public Sprite InactiveSprite;
    /// <summary>
    /// Holds each item's own icon, cached on first use, so it can be put back after InactiveSprite
    /// has replaced it; the array has room for six items.
    /// </summary>
    Sprite[] _boosterSprites;

    public void SetBooster(int booster)
    {
        var sprite = ShopItems[booster].transform.GetChild(0).GetComponent<Image>().sprite;
        // Items 0 to 2 pass 1 and higher indexes pass 3, the same split that StartBooster uses for
        // 1 and 3 hour durations.
        Panel.Show((booster < 3) ? 1 : 3, sprite, booster);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        var savedBoosterString = PlayerPrefs.GetString("Boost End");
        // A non-empty "Boost End" means a boost is still stored as running, so every item stays
        // disabled and no prices are checked.
        if(savedBoosterString != string.Empty)
        {
            Deactivate();
            return;
        }

        if (_boosterSprites == null)
        {
            _boosterSprites = new Sprite[6];
        }

        for (int i = 0; i < ShopItems.Length; i++)
        {
            if (_boosterSprites[i] == null)
            {
                _boosterSprites[i] = ShopItems[i].transform.GetChild(0).GetComponent<Image>().sprite;
            }

            // Items the player cannot afford are disabled and drawn with the inactive sprite at
            // half alpha; affordable items get their cached icon back at full alpha.
            if (GameValues.Diamonds < Price[i])
            {
                ShopItems[i].GetComponent<Button>().interactable = false;
                ShopItems[i].transform.GetChild(0).GetComponent<Image>().sprite = InactiveSprite;
                ShopItems[i].transform.GetChild(0).GetComponent<Image>().color = new Color(1,1,1,0.5f);
                ShopItems[i].transform.GetChild(1).GetComponent<Text>().color = new Color(1, 1, 1, 0.5f);
                ShopItems[i].transform.GetChild(2).GetComponent<Button>().interactable = false;
            }
            else
            {
                ShopItems[i].GetComponent<Button>().interactable = true;
                ShopItems[i].transform.GetChild(0).GetComponent<Image>().sprite = _boosterSprites[i];
                ShopItems[i].transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 1f);
                ShopItems[i].transform.GetChild(1).GetComponent<Text>().color = new Color(1, 1, 1, 1);
                ShopItems[i].transform.GetChild(2).GetComponent<Button>().interactable = true;
            }
        }


    }

    public void StartBooster(int booster)
    {

        // Returns without charging when the diamonds do not cover the price.
        if(GameValues.Diamonds < Price[booster])
        {
            return;
        }
        // Indexes 0 to 2 and 3 to 5 are the same three booster kinds with 1 and 3 hours; for
        // example, booster 4 gives kind 1 and 3 hours.
        GameValues.CurrentBooster = booster % 3;

        float hours = 1;
        if(booster > 2)
        {
            hours = 3;
        }

        // A BoostBooster basket in the current room adds 5% to the duration, so 3 hours become
        // 3.15 hours.
        if(RoomController.Instance.CurrentRoom.currentBasket.Boost == BasketBoosters.BoostBooster)
        {
            hours += hours * 0.05f;
            GameValues.BoosterBoosted = true;
        }
        EndTime = DateTime.Now.AddHours(hours);
        // The end time is saved as the DateTime binary value in text, so LoadBooster can rebuild
        // it with Convert.ToInt64 and DateTime.FromBinary.
        PlayerPrefs.SetString("Boost End", EndTime.ToBinary().ToString());
        PlayerPrefs.SetInt("Boost Type", booster);
        string[] boosterNames = new string[] { "probability", "breeding","essences"};
        // The analytics entry joins the kind name and the hours, such as "20%_breeding_3_hour(s)";
        // boosterNames is indexed by the kind, 0 to 2.
        Amplitude.Instance.logEvent("Buy_booster", new Dictionary<string, object>() { { "boosters", string.Format("20%_{0}_{1}_hour(s)", boosterNames[GameValues.CurrentBooster], hours)} });


        IsBoosting = true;

        RoomController.Instance.CurrentRoom.UpdateBoosterState();
        // Kind 1 also shortens breeding that is already running: each breeding room loses a fifth
        // of its remaining time, so 100 seconds left become 80.
        if(GameValues.CurrentBooster == 1)
        {
            foreach(var room in RoomController.Instance.Rooms)
            {
                if(room.IsBreeding)
                {
                    room.TimeEnd = room.TimeEnd.AddSeconds(-(room.TimeEnd - DateTime.Now).TotalSeconds / 5);
                }
            }
        }
        Deactivate();
        // Diamonds are taken only after the boost has been saved and applied.
        GameValues.Diamonds -= Price[booster];
    }

    public void BoostBooster()
    {
        // Does nothing unless a boost end is saved.
        if (PlayerPrefs.GetString("Boost End") == string.Empty)
        {
            return;
        }
        // Adds 5% of the remaining time: with 600 seconds left, EndTime moves 30 seconds later and
        // is saved again.
        var delta = (EndTime - DateTime.Now).TotalSeconds * 0.05f ;

        EndTime = EndTime.AddSeconds(delta);

        PlayerPrefs.SetString("Boost End", EndTime.ToBinary().ToString());

        GameValues.BoosterBoosted = true;
    }


    /// <summary>
    /// Rebuilds the running boost from the saved end time, using the booster index passed in by the
    /// caller; with no saved time it returns. If the saved time has already passed, Update clears
    /// it on the next frame.
    /// </summary>
    public void LoadBooster(int booster)
    {
        var savedString = PlayerPrefs.GetString("Boost End");
        if(savedString == string.Empty)
        {
            return;
        }
        var savedBinary = Convert.ToInt64(savedString);
        EndTime = DateTime.FromBinary(savedBinary);
        GameValues.CurrentBooster = booster % 3;
        IsBoosting = true;

        RoomController.Instance.CurrentRoom.UpdateBoosterState();
        Deactivate();
    }

    /// <summary>
    /// Disables every item and gives it the inactive look; unlike Show, it hides the child 2 object
    /// completely instead of only making its button non-interactable.
    /// </summary>
    public void Deactivate()
    {
        if (_boosterSprites == null)
        {
            _boosterSprites = new Sprite[6];
        }

        for (int i = 0; i < ShopItems.Length; i++)
        {
            ShopItems[i].GetComponent<Button>().interactable = false;
            if (_boosterSprites[i] == null)
            {
                _boosterSprites[i] = ShopItems[i].transform.GetChild(0).GetComponent<Image>().sprite;
            }
            ShopItems[i].transform.GetChild(0).GetComponent<Image>().sprite = InactiveSprite;
            ShopItems[i].transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            ShopItems[i].transform.GetChild(1).GetComponent<Text>().color = new Color(1, 1, 1, 0.5f);
            ShopItems[i].transform.GetChild(2).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Undoes Deactivate by restoring the cached icons, full alpha and the child 2 object.
    /// </summary>
    public void Activate()
    {
        for (int i = 0; i < ShopItems.Length; i++)
        {
            ShopItems[i].GetComponent<Button>().interactable = true;
            ShopItems[i].transform.GetChild(0).GetComponent<Image>().sprite = _boosterSprites[i];
            ShopItems[i].transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            ShopItems[i].transform.GetChild(1).GetComponent<Text>().color = new Color(1, 1, 1, 1);
            ShopItems[i].transform.GetChild(2).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each frame while a boost runs, checks whether EndTime has passed; if it has, clears the flag
    /// and the saved end, refreshes the current room's booster state and turns the shop items back
    /// on.
    /// </summary>
    public void Update()
    {
        if(!IsBoosting)
        {
            return;
        }

        if((EndTime - DateTime.Now).TotalSeconds < 0)
        {
            IsBoosting = false;
            PlayerPrefs.SetString("Boost End", string.Empty);
            RoomController.Instance.CurrentRoom.UpdateBoosterState();
            Activate();
        }
    }


    /// <summary>
    /// Gives the remaining time as total minutes and seconds, so 1 h 5 min 7 s becomes "65:07";
    /// returns an empty string once the boost has ended.
    /// </summary>
    public static string GetTimeString()
    {
        var time = EndTime - DateTime.Now;
        if(time.TotalSeconds < 0)
        {
            return string.Empty;
        }
        return string.Format("{0:00}:{1:00}", time.Minutes + time.Hours * 60, time.Seconds);

    }
}
