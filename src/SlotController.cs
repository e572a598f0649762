/*
 * Coordinates the room slots. It buys and unlocks them, lights them up while a shop card is
 * dragged, places the dropped basket in the slot under the pointer, and saves each slot's basket
 * boost to PlayerPrefs. ActiveSlot and HasActiveCard are set by the slots' pointer events and by
 * ActiveHighlights, and SetCard reads them when a card is dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotController : MonoBehaviour
{
    /// <summary>
    /// Текущий активный слот
    /// </summary>
    public Slot ActiveSlot;
    /// <summary>
    /// Нажата ли кнопка слота
    /// </summary>
    public bool HasActiveCard;
    /// <summary>
    /// Лист слотов
    /// </summary>
    public List<Slot> Slots;

    RoomsPanel RoomsBasketsPanel
    {
        get { return ScreenControllerCat.Instance.shop.RoomsBasketsPanel; }
    }

    /// <summary>
    /// Покупка слота
    /// </summary>
    /// <param name="number">Номер слота</param>
    public void Buy(int number)
    {
        // Slot 1 opens after an ad, with OpenRoomForOneBreeding as the ad callback, and the
        // analytics event is logged at once. Other slots are paid for with diamonds and, if the
        // payment goes through, open the rooms basket panel.
        if (number == 1)
        {
            UAWrap.Instance.ShowAd(OpenRoomForOneBreeding);

            Amplitude.Instance.logEvent("Room", new Dictionary<string, object>() { { "room_opened", RoomController.Instance.Rooms[number].RoomName } });
            return;
        }
        var buy = Slots[number].TryBuy();
        if (!buy)
            return;

        Amplitude.Instance.logEvent("Room", new Dictionary<string, object>() { { "room_opened", RoomController.Instance.Rooms[number].RoomName } });

        RoomsBasketsPanel.Show();
    }

    void OpenRoom()
    {
        Slots[1].Bought = true;
    }

    void OpenRoomForOneBreeding()
    {
        Slots[1].OpenSlotForOneBreeding(true);
    }
    /// <summary>
    /// Блокировка слота
    /// </summary>
    /// <param name="number">Номер слота</param>
    public void LockSlot(int number)
    {
        // Shows the lock and buy objects and hides the basket image directly, without changing the
        // slot's saved bought state.
        Slots[number].transform.GetChild(0).gameObject.SetActive(true);
        Slots[number].transform.GetChild(2).gameObject.SetActive(true);
        Slots[number].transform.GetChild(1).gameObject.SetActive(false);
    }

    /// <summary>
    /// Подсвечивание слота
    /// </summary>
    /// <param name="activate">Активация подсвечивания</param>
    public void ActiveHighlights(bool activate)
    {
        // Also sets HasActiveCard, which the slots check on pointer enter and exit; unbought slots
        // do not light up.
        HasActiveCard = activate;
        for (int i = 0; i < Slots.Count; i++)
        {
            Slots[i].ActiveHighlight(activate);
        }
    }


    /// <summary>
    /// Уставка карточки на ячейку
    /// </summary>
    /// <param name="basket">Карточка</param>
    public void SetCard(BasketData basket)
    {
        // Highlights are cleared first, so they go off even when the card lands outside every
        // slot; state is saved only when a slot takes the basket.
        ActiveHighlights(false);
        if (ActiveSlot == null)
        {
            return;
        }
        ActiveSlot.SetCard(basket);
        SaveState();
    }

    public void SaveState()
    {
        for (int i = 0; i < Slots.Count; i++)
        {
            // Saves each slot's basket boost as an int under "Basket in room " plus the index,
            // such as "Basket in room 2"; every slot must have a basket at this point.
            PlayerPrefs.SetInt("Basket in room " + i, (int)Slots[i].CurrentBasket.Boost);
        }
    }

}
