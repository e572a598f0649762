/*
 * Holds the rooms, keeps one of them current and shown, and switches the front decal to match.
 * Initialize runs once. It prepares and hides every room, then shows room 0 and sets that room's
 * shaman sprites from the current book. ShowRoom then moves between rooms that the saved slot data
 * marks as bought.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RoomController : MonoBehaviour
{
    private static RoomController _instance;

    public static RoomController Instance
    {
        get
        {
            // instance is not set yet
            if (_instance == null)
            {
                _instance = FindObjectOfType<RoomController>();
            }

            return _instance;
        }
    }

    public SlotController slotController;
    public ProbabiltyPanel ProbabiltyPanel;
    public Image FrontDecal;
    public Room CurrentRoom;
    public Room[] Rooms;
    public Sprite[] FrontDecalSprites;
    public int CurrentRoomIndex;
    private bool _initialized;

    public void Initialize()
    {
        if (_initialized) return;
        foreach (var room in Rooms)
        {
            room.Initialize(ProbabiltyPanel);
            room.Hide();
        }
        // Room 0 becomes current without any purchase check.
        CurrentRoom = Rooms[0];
        Rooms[0].Show(); 
        // Once this is set, repeated calls return at the top.
        _initialized = true;
        SetDecals();
    }

    private List<SlotData> Slots
    {
        get { return GameData.instance.slots; }
    }
    public void ShowRoom(int roomIndex)
    {
        // An unbought slot opens the shop on page 1 and leaves the current room unchanged.
        // roomIndex must be valid for Slots, Rooms and FrontDecalSprites.
        if (Slots[roomIndex].Bought == false)
        {
            ScreenControllerCat.Instance.shop.Show();
            ScreenControllerCat.Instance.shop.SetPage(1);
            return;
        }
        
        Amplitude.Instance.logEvent("Show_room", new Dictionary <string, object> { {"room",Rooms[roomIndex].RoomName } });
        // The old room is hidden before the new one is shown and recorded as current.
        CurrentRoom.Hide();
        Rooms[roomIndex].Show();
        CurrentRoom = Rooms[roomIndex];
        CurrentRoomIndex = roomIndex;
        // The decal animates only in room 0, and a room with no decal sprite hides it.
        if (roomIndex == 0)
        {
            FrontDecal.GetComponent<Animator>().enabled = true;
        }
        else
        {
            FrontDecal.GetComponent<Animator>().enabled = false;
        }
		
		if (FrontDecalSprites[roomIndex] != null)
		{
			FrontDecal.sprite = FrontDecalSprites[roomIndex];
			FrontDecal.enabled = true;
		}
		else
		{
			FrontDecal.enabled = false;
		}
    }

    public void SetDecals()
    {
        Rooms[0].Shaman.sprite = CatController.Instance.currentBook.Shaman;
        var shamanHand = CatController.Instance.currentBook.ShamanHand;
        Rooms[0].ShamanArmRight.sprite = shamanHand;
        Rooms[0].ShamanArmLeft.sprite = shamanHand;
    }
}
