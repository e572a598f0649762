/*
 * Sets up and shows a shop with three pages: boosters, baskets placed in rooms, and in-app
 * purchases. Initialize runs its setup once: it restores the saved booster and each room's saved
 * basket into the slot grid, then opens the basket page. Show refreshes card values and hides the
 * top bar's book and shop buttons.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : ScreenBase
{
    public Image ExclamationImage;
    public ShopCardsController CardsController;
    public SlotController SlotsGrid;
    public RoomsPanel RoomsBasketsPanel;
    public GameObject BasketPage;
    public InappScreen InAppPage;
    public BoostersControllerCat BoosterPage;
    private bool _initialized;

    public void Initialize()
    {
        // Repeat calls do nothing, so saved baskets are loaded into the slots only once.
        if (_initialized) return;

        BoosterPage.LoadBooster(PlayerPrefs.GetInt("Boost Type", 0));

        var rooms = RoomController.Instance.Rooms;
        var baskets = GameData.instance.baskets;
        for (var i = 0; i < rooms.Length; i++)
        {
            // Each room has one saved basket index, and a missing key reads as 0, the first
            // basket. SlotsGrid needs at least as many slots as there are rooms.
            var basketId = PlayerPrefs.GetInt("Basket in room " + i);
            SlotsGrid.Slots[i].SetCard(baskets[basketId]);
        }

        SetPage(1);

        _initialized = true;

        InAppPage.Init();
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        ScreenControllerCat.Instance.topBar.HideBook();
        ScreenControllerCat.Instance.topBar.HideShop();
        CardsController.SetCardValues();
        ExclamationImage.gameObject.SetActive(false);
    }

    public void SetPage(int page)
    {
        // All three pages are turned off first so that only the chosen one stays visible. Any page
        // number other than 0, 1 or 2 leaves all of them hidden.
        BasketPage.gameObject.SetActive(false);
        InAppPage.gameObject.SetActive(false);
        BoosterPage.gameObject.SetActive(false);

        if (page == 0) BoosterPage.Show();
        else if (page == 1) BasketPage.SetActive(true);
        else if (page == 2) InAppPage.Show();
    }
}
