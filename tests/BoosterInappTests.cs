/*
 * Tests of the shop's boosters and in-app page, run through Play commands. Boosters are bought for
 * diamonds, shorten a running breeding, raise reward essence, last 5 % longer with a BoostBooster
 * basket, end on their own and are reloaded after a restart. Store purchases give nothing unless
 * the store grants them. Checks read GameValues, BoostersControllerCat's static IsBoosting and
 * EndTime, PlayerPrefs and scene components.
 */
using System;
using Dordevel.Purchasing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoosterInappTests
{
    /// <summary>
    /// Run twice, it fills both pads, which StartBreeding needs.
    /// </summary>
    const string Pads = "drag Rooms/Room0/Shelf/ContainerCats/#0 Rooms/Room0/Basket";
    /// <summary>
    /// Shop card path prefix, completed with a card id such as "6_magic".
    /// </summary>
    const string Grid = "Shop/BasketPage/Cards/Scroll/Grid/ShopCard_";

    /// <summary>
    /// Opens the shop, turns to the booster page, selects the booster by index and activates it, in
    /// that order.
    /// </summary>
    static void Buy(int booster)
    {
        Play.Run("call Shop Show", "call Shop SetPage 0", "call Shop/Boosters SetBooster " + booster, "call Shop/Boosters/ActivateBoosterPanel Activate");
    }

    [Fact]
    public void BreedingBoosterCutsARunningBreedingAndIsRestoredAfterARestart()
    {
        Play.Start();
        Play.FinishComic();
        GameValues.Diamonds = 72;
        Play.Run(Pads, Pads, "call Rooms/Room0 StartBreeding");
        var room = Play.Room(0);
        room.TimeEnd = DateTime.Now.AddSeconds(1000);

        Buy(4);

        // 72 - 60: booster 4 costs 12 diamonds.
        Assert.Equal(60, GameValues.Diamonds);
        // A cut of a fifth: 1000 × 0.8 = 800 s, less the moments the commands take.
        Assert.InRange((room.TimeEnd - DateTime.Now).TotalSeconds, 790, 800);
        Assert.True(room.BoosterRegion.activeSelf);
        Assert.False(Play.Get<Button>("Shop/Boosters/Booster0").interactable);

        // With a magic basket in a room, the restart loads the booster before it sets the baskets.
        Play.Run("call Shop SetPage 1", "wait 0.1", "call " + Grid + "6_magic Buy", "drag " + Grid + "6_magic Shop/BasketPage/Slots/Slot0");
        Play.Start(false);

        // The restart must log no exception.
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(2, PlayerPrefs.GetInt("runs"));
        Assert.Equal(BasketBoosters.BoostBooster, Play.Room(0).currentBasket.Boost);
        Assert.True(BoostersControllerCat.IsBoosting);
        Assert.Equal(1, GameValues.CurrentBooster);
        // EndTime is reloaded rather than reset: more than 3.14 h remain after the restart.
        Assert.True((BoostersControllerCat.EndTime - DateTime.Now).TotalHours > 3.14);
    }

    [Fact]
    public void InAppPageListsItsItemsAndAPurchaseTheStoreRefusesGivesNothing()
    {
        Play.Start();
        Play.FinishComic();
        var page = Play.Run("call Shop Show", "call Shop SetPage 2", "show InApp");
        // Both the NoAds purchase and the 50-gem item go to the store, which refuses them here, so
        // NoAds stays false and the 8 starting diamonds stay 8.
        Play.Run("call InApp ByNoAds", "call InApp/IAPItem_0_gems_50 Buy");

        // Each IAPItemsData entry must appear in the page listing as IAPItem_ plus its name.
        foreach (var data in GameData.instance.IAPItemsData)
            Assert.Contains("IAPItem_" + data.name, page);
        Assert.False(GameValues.NoAds);
        Assert.Equal(8, GameValues.Diamonds);
    }

    [Fact]
    public void BoosterPriceAndLength()
    {
        Play.Start();
        Play.FinishComic();
        var boosters = Play.Get<BoostersControllerCat>("Shop/Boosters");
        Play.Run("call Shop Show", "call Shop SetPage 0");
        // With the 8 diamonds of a new game, booster 2's button is enabled and booster 3's is not.
        Assert.True(Play.Get<Button>("Shop/Boosters/Booster2").interactable);
        Assert.False(Play.Get<Button>("Shop/Boosters/Booster3").interactable);

        // The method checks on its own: called directly for booster 3, it neither starts the
        // booster nor charges for it.
        boosters.StartBooster(3);
        Assert.False(BoostersControllerCat.IsBoosting);
        Assert.Equal(8, GameValues.Diamonds);

        // A BoostBooster basket in the room makes a 3-hour booster last 5 % longer.
        Play.Room(0).SetBasket(GameData.instance.baskets[(int)BasketBoosters.BoostBooster]);
        // 12 diamonds is booster 5's price, leaving 0. Booster 5 runs as CurrentBooster 2, and 3 h
        // × 1.05 = 3.15 h falls inside the range below.
        GameValues.Diamonds = 12;
        boosters.StartBooster(5);
        Assert.Equal(0, GameValues.Diamonds);
        Assert.Equal(2, GameValues.CurrentBooster);
        Assert.True(GameValues.BoosterBoosted);
        Assert.InRange((BoostersControllerCat.EndTime - DateTime.Now).TotalHours, 3.14, 3.151);
        // The saved "Boost Type" is the shop index 5, not CurrentBooster 2.
        Assert.Equal(5, PlayerPrefs.GetInt("Boost Type"));
    }

    [Fact]
    public void EssenceBoosterAddsAFifthToTheReward()
    {
        int plain = Essence(false);
        int boosted = Essence(true);

        Assert.Equal((int)(plain * 1.2f), boosted);
    }

    /// <summary>
    /// Plays one breeding to its reward and returns the final essence, buying booster 2 first when
    /// boost is set.
    /// </summary>
    static int Essence(bool boost)
    {
        Play.Start();
        Play.FinishComic();
        if (boost)
            Buy(2);
        Play.Run(Pads, Pads, "call Rooms/Room0 StartBreeding");
        // The same seed in both runs gives the same reward draws, so only the booster differs;
        // e.g. 100 plain must read 120 boosted.
        UnityEngine.Random.InitState(3);
        // An end time already past lets the wait finish the breeding, and four Next calls step
        // through the reward cards.
        Play.Room(0).TimeEnd = DateTime.Now.AddSeconds(-1);
        Play.Run("wait 0.2", "call Rooms/Room0 ShowReward", "call RewardScreen Next", "call RewardScreen Next", "call RewardScreen Next", "call RewardScreen Next", "wait 1");
        // The text reads "+N", and TrimStart drops the sign.
        return int.Parse(Play.Get<RewardScreen>("RewardScreen").FinalRewardEssenseCount.text.TrimStart('+'));
    }

    [Fact]
    public void BoosterEndsWithTheShopClosedAndItsItemsComeBack()
    {
        Play.Start();
        Play.FinishComic();
        Buy(0);
        Play.Run("call Shop Hide", Pads, Pads, "call Rooms/Room0 StartBreeding");
        Assert.True(Play.Room(0).BoosterRegion.activeSelf);

        // An end time just past lets one short wait end the booster while the shop is hidden.
        BoostersControllerCat.EndTime = DateTime.Now.AddSeconds(-1);
        Play.Run("wait 0.1");

        Assert.False(BoostersControllerCat.IsBoosting);
        Assert.Equal("", PlayerPrefs.GetString("Boost End"));
        Assert.False(Play.Room(0).BoosterRegion.activeSelf);
        Assert.True(Play.Get<Button>("Shop/Boosters/Booster0").interactable);
        // The button and its icon sprite return to their idle state.
        Assert.Equal("Booster0", Play.Get<Image>("Shop/Boosters/Booster0/Icon").sprite.name);
    }

    [Fact]
    public void NoAdsNeedsAReceiptAndItsItemHidesWhenABreedingStarts()
    {
        Play.Start();
        Play.FinishComic();
        var noAds = Play.Get<InappScreen>("InApp").NoAds.gameObject;
        Assert.True(noAds.activeSelf);
        Play.Run(Pads, Pads, "call Rooms/Room0 StartBreeding");
        Assert.False(noAds.activeSelf);

        // ByNoAds grants NoAds once the store product reports a receipt.
        var product = Purchaser._storeController.products.WithID(InappScreen.IDNonConsumable_NoAds);
        product.hasReceipt = true;
        try
        {
            Play.Run("call InApp ByNoAds");
            Assert.True(GameValues.NoAds);
        }
        finally
        {
            // Reset even when an assert fails, so the receipt does not stay set on the product.
            product.hasReceipt = false;
        }
    }
}
