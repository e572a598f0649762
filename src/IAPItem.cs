/*
 * Shows a store button for one in-app product. It takes the product ID from its IAPItemData, shows
 * the store's localized price once the shop is available, and passes purchases on to the data
 * asset together with the callback set in Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Purchasing;

public class IAPItem : MonoBehaviour
{
    [SerializeField]
    Text price;

    [SerializeField]
    IAPItemData data;

    Action OnBuyAction;

    public string ID => data.ID;

    /// <summary>
    /// If no price Text is assigned, it takes the Text inside the child Button.
    /// </summary>
    public void Validate(IAPItemData data)
    {
        if (!price)
        {
            price = GetComponentInChildren<Button>().GetComponentInChildren<Text>();
        }
        this.data = data;
    }

    /// <summary>
    /// Until the shop is available the price text keeps its old value; the object is renamed after
    /// the data asset either way.
    /// </summary>
    public void UpdateValues()
    {
        if (Purchaser.Instance.IsShopAvailable())
        {
            price.text = Purchaser._storeController.products.WithID(data.ID).metadata.localizedPriceString;
        }
        name = "IAPItem_{0}".AsFormat(data.name);
    }

    public void Buy()
    {
        data.Buy(OnBuyAction);
    }

    public void Init(Action action)
    {
        OnBuyAction = action;
        UpdateValues();
    }
}
