/*
 * Runs a slide-out room list. Show and Hide move the parent horizontally between a rest x and an
 * offset chosen from the screen ratio. Update refreshes each room button's selection and text
 * every frame from RoomController. Validate, also in the context menu, binds the child buttons to
 * GameData slots by index.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dordevel;

public class RoomsPanel : MonoBehaviour {
    /// <summary>
    /// Guards Show against running twice in a row; Toggle reads it to pick Show or Hide.
    /// </summary>
    bool _shown = false;
    
    RoomController roomController
    {
        get
        {
            return RoomController.Instance;
        }
    }

    public PanelSlotRoom[] roomButtons;

    [ContextMenu("Validate")]
    public void Validate()
    {
        roomButtons = GetComponentsInChildren<PanelSlotRoom>();
        for (int i = 0; i < roomButtons.Length; i++)
        {
            roomButtons[i].Validate(GameData.instance.slots[i]);
        }
    }

    /// <summary>
    /// -999 means the rest position has not been captured yet; the first Show records the parent's
    /// x here.
    /// </summary>
    float _restX = -999;

    public void Show()
    {
        if (_shown)
        {
            return;
        }
        _shown = true;
        this.gameObject.SetActive(true);
        
        if(_restX == -999)
        {
            _restX = transform.parent.position.x;
        }
        float delta = 1.25f;
        
        // Taller-than-wide ratios checked in turn; the 4:3 check runs last and overrides the 16:10
        // value. E.g. 1024x768 gives 0.75, below both limits, so delta is 1.6.
        if ((Screen.height / (float)Screen.width) - (16f / 10) < 0.1)
        {
            delta = 1.4f;
        }
        if ((Screen.height / (float)Screen.width) - (4f / 3) < 0.1)
        {
            delta = 1.6f;
        }

        transform.parent.DOMoveX(_restX -delta, 0.8f);
    }

    public void Hide()
    {
        _shown = false;
        transform.parent.DOMoveX(_restX, 0.8f);
    }

    public void Toggle()
    {
        if(!_shown)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Update()
    {
        // Room i and button i are paired by index, so Rooms needs at least as many entries as
        // roomButtons.
        for (int i = 0;i < roomButtons.Length; i++)
        {
            var room = roomController.Rooms[i];
            var btn = roomButtons[i];
            // Every selection is cleared first, so only the current room's button is left selected
            // after the loop.
            btn.SetSelection(false);
        
            // Locked buttons after the first show no text; the first button is never treated as
            // locked here.
            if (i > 0 && btn.isLoced)
            {
                btn.SetText(string.Empty);
            }
            else if (room.IsBreeding)
            {
                btn.SetText(room.TimerObject.GetTimeString());
            }
            else
            {
                btn.SetText(Localizator.localized("basket_available"));
            }
        }

        roomButtons[roomController.CurrentRoomIndex].SetSelection(true);
    }

    public void SetButtonVisible(bool visible)
    {
        this.transform.parent.gameObject.SetActive(visible);
    }
}
