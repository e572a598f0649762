/*
 * A data asset holding a slot's price, number, bought state and current basket. The bought state
 * lives in PlayerPrefs, and a change to it or to the basket raises OnValueChanged for the Slot
 * view.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "SlotData", menuName = "RE-Cats-Alchemy/SlotData", order = 0)]
public class SlotData : ScriptableObject
{
    public int Price;
    public int number;

    bool bought;
    [NonSerialized]
    BasketData basket;

    public Action OnValueChanged;

    /// <summary>
    /// For example, number 2 gives "Slot Bought 2".
    /// </summary>
    string BoughtSaveKey => "Slot Bought {0}".AsFormat(number);
    public bool Bought
    {
        get
        {
            // A zero price always counts as bought, because 1 is written before the value is read
            // back; the field only caches the last value read.
            if (Price == 0)
            {
                PlayerPrefs.SetInt(BoughtSaveKey, 1);
            }
            bought = PlayerPrefs.GetInt(BoughtSaveKey, 0) == 1 ? true : false;
            return bought;
        }
        set
        {
            // Saves and notifies only when the value differs from the last state read.
            if(value != bought)
            {
                PlayerPrefs.SetInt(BoughtSaveKey, (value ? 1 : 0));
                if(OnValueChanged != null)
                    OnValueChanged();
            }
        }
    }

    public BasketData Basket
    {
        get { return basket; }
        set
        {
            // Setting null over null or an equal basket counts as no change, so no event is
            // raised.
            if (value != null && !value.Equals(basket) 
                || basket != null && !basket.Equals(value))
            {
                basket = value;
                if (OnValueChanged != null)
                    OnValueChanged();
            }
        }
    }

    public bool TryBuy()
    {
        // Bought is set only when TryBuyFromDiamonds reports payment, and the same result is
        // returned to the caller.
        var paid = GameValues.TryBuyFromDiamonds(Price);
        if(paid)
        {
            Bought = true;
        }

        return paid;
    }
}
