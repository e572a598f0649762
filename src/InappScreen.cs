/*
 * Runs the in-app purchase screen, which maps each product ID to the reward it grants, binds those
 * rewards to the item buttons in Init and keeps their prices up to date. Init must run before any
 * item can be bought; it starts a refresh every 0.1 seconds that stops itself once the purchaser
 * is initialized. The no-ads button is hidden through the static ShowNoadsButton delegate and when
 * breeding starts, and OnDestroy removes both subscriptions.
 */
using Rewards;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Purchasing;

public class InappScreen : MonoBehaviour
{
    public static string IDNonConsumable_NoAds = "com.selrarel.cats.breeder.noads";
    private Purchaser purchaser => (Purchaser)Purchaser.Instance;

    /// <summary>
    /// Static so other code can show or hide the no-ads button without holding a reference; the
    /// default handler only logs, and Init adds this screen's handler.
    /// </summary>
    public static System.Action<bool> ShowNoadsButton = (active) => { Debug.LogFormat("NoAds Button is {0}", active ? "Active" : "Not Active"); };

    /// <summary>
    /// A new dictionary is built on each access; every item's ID must be a key here, or the lookup
    /// in Init throws KeyNotFoundException.
    /// </summary>
    System.Collections.Generic.Dictionary<string, System.Action> IAPActions
        => new System.Collections.Generic.Dictionary<string, System.Action>()
        {
            {"gems_50",  () => AddDiamondsAndMoneyesence(200)},
            {"gems_150", () => AddDiamondsAndMoneyesence(1000)},
            {"gems_500", () => AddDiamondsAndMoneyesence(5000)},
            {"gems_50_coins_1500", () => AddDiamondsAndMoneyesence(15, 500) },
            {IDNonConsumable_NoAds, () => NoadsMethod() },

        };
    private void NoadsMethod()
    {
        // Sets NoAds only when the store reports a receipt for the product; the button is hidden
        // whenever the shop is available.
        if (Purchaser.Instance.IsShopAvailable())
        {

            if (Purchaser._storeController.products.WithID(IDNonConsumable_NoAds).hasReceipt)
                GameValues.NoAds = true;
            showNoadsButton(false);
        }
    }

    [SerializeField]
    System.Collections.Generic.List<IAPItem> Items;
    public IAPItem NoAds;

    void Start()
    {
        UpdateItemValues();
    }


    void UpdateItemValues()
    {
        // Once the purchaser is initialized, it cancels the repeating call started in Init, after
        // still doing this last refresh below.
        if (purchaser.IsInitialized)
        {
            CancelInvoke("UpdateItemValues");
        }
        foreach (var item in Items)
        {
            item.UpdateValues();
        }
        NoAds.UpdateValues();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Init()
    {

        // Subscribes only while no-ads is not owned, so the button can still be hidden later.
        if (!GameValues.NoAds)
        {
            Room.OnStartBreeding += HideNoAdsButton;
            ShowNoadsButton += showNoadsButton;
        }

        foreach (var item in Items)
        {
            item.Init(IAPActions[item.ID]);
        }

        NoAds.Init(IAPActions[NoAds.ID]);
        UpdateItemValues();
        // Repeats every 0.1 seconds until UpdateItemValues finds the purchaser initialized.
        InvokeRepeating("UpdateItemValues", 0.1f, 0.1f);
    }

    void showNoadsButton(bool active)
    {
        if (NoAds)
        {
            NoAds.gameObject.SetActive(active);
        }
    }

    void HideNoAdsButton()
    {
        showNoadsButton(false);
    }

    /// <summary>
    /// Unsubscribes so the static delegate and the breeding event hold no reference to a destroyed
    /// screen.
    /// </summary>
    void OnDestroy()
    {
        Room.OnStartBreeding -= HideNoAdsButton;
        ShowNoadsButton -= showNoadsButton;
    }

    /// <summary>
    /// money defaults to 0 for packs that give only diamonds; both amounts go to the analytics
    /// event.
    /// </summary>
    void AddDiamondsAndMoneyesence(int diamonds, int money = 0)
    {
        GameValues.Diamonds += diamonds;
        GameValues.Money += money;
        Amplitude.Instance.logEvent("Buy_crystals_and_essence", new System.Collections.Generic.Dictionary<string, object>() {
            { "crystals", diamonds},
            { "essence", money }});
    }

    public void ByNoAds()
    {
        NoAds.Buy();
    }
}
