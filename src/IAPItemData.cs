/*
 * A data asset that wraps a PurchaseInfo, giving its platform product ID and passing Buy calls and
 * the price string on to it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Purchasing;

[CreateAssetMenu(fileName = "IAPItemData", menuName = "RE-Cats-Alchemy/IAPItemData", order = 0)]
public class IAPItemData : ScriptableObject
{
    [SerializeField]
    PurchaseInfo purchaseInfo;

    public string ID => purchaseInfo.GetPlatformId();

    public void Buy(Action OnBuyAction)
    {
        // OnBuyAction is passed on to PurchaseInfo unchanged.
        purchaseInfo.Buy(OnBuyAction);
    }

    public void ValidatePrice(Text price)
    {
        price.text = purchaseInfo.PriceString;
        Debug.LogFormat("ValidatePrice {0} = {1}", ID, purchaseInfo.PriceString);
    }

}
