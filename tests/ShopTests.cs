/*
 * Tests the shop through the Play harness. Each test starts a game with Play.Start, often skips
 * the comic with Play.FinishComic, and sets GameValues.Diamonds directly. It then sends text
 * commands to scene objects by path through Play.Run. Checks cover the printed output, which
 * objects are active, room state and saved PlayerPrefs keys.
 */
using System;
using Dordevel;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Prefix for shop card paths. Cards are named by index and kind, as in Grid + "1_quick".
    /// </summary>
    const string Grid = "Shop/BasketPage/Cards/Scroll/Grid/ShopCard_";
    /// <summary>
    /// Drags the first child (#0) of room 1's cat container onto that room's basket. The ad test
    /// sends it twice.
    /// </summary>
    const string Room1Drag = "drag Rooms/Room1/Shelf/ContainerCats/#0 Rooms/Room1/Basket";

    /// <summary>
    /// Reads only activeSelf, the object's own flag, so a child of an inactive parent still counts
    /// as active here.
    /// </summary>
    static bool Active(string path) => Commands.Find(path).activeSelf;

    [Fact]
    public void BasketsAreBoughtWithDiamondsAndDraggedOntoABoughtSlot()
    {
        Play.Start();
        Play.FinishComic();
        GameValues.Diamonds = 20;
        var output = Play.Run("call Shop Show", "wait 0.1", "call " + Grid + "1_quick Buy", "call " + Grid + "3_essence Buy", "show Topbar",
            "drag " + Grid + "3_essence Shop/BasketPage/Slots/Slot0", "drag " + Grid + "1_quick Shop/BasketPage/Slots/Slot1");
        // 20 diamonds minus 5 for the quick basket leaves 15. The essence card keeps its Buy
        // button active, so that purchase did not go through.
        Assert.Contains("DiamondText: \"15\"", output);
        Assert.False(Active(Grid + "1_quick/Buy"));
        Assert.True(Active(Grid + "3_essence/Buy"));
        Assert.False(Active("Topbar/BookButton") || Active("Topbar/ShopButton"));
        // Neither of these first drags changes a room's basket boost. One drags the unbought
        // essence card to Slot0 and the other drags onto Slot1, which starts unbought.
        Assert.Equal(BasketBoosters.None, Play.Room(0).currentBasket.Boost);
        Assert.Equal(BasketBoosters.None, Play.Room(1).currentBasket.Boost);

        // Slot0 is owned from the start, so dropping the bought quick card there gives room 0 the
        // quick basket. It is saved as index 1 under "Basket in room 0". SetPage 0 then swaps back
        // to the Boosters page.
        output = Play.Run("drag " + Grid + "1_quick Shop/BasketPage/Slots/Slot0", "show Shop/BasketPage/Slots", "show Rooms/Room0/Basket",
            "call Shop SetPage 0");
        Assert.Contains("Slot0/Basket: [basket_quick_icon]", output);
        Assert.Contains(".: [basket_quick_front]", output);
        Assert.Equal(1, PlayerPrefs.GetInt("Basket in room 0"));
        Assert.True(Active("Shop/Boosters"));
        Assert.False(Active("Shop/BasketPage"));
    }

    [Fact]
    public void RoomsSwitchOpenWithDiamondsAndForOneBreedingThroughAnAd()
    {
        Play.Start();
        Play.FinishComic();
        // Slot 2 costs exactly 40, as the last test shows, so buying it leaves 0.
        GameValues.Diamonds = 40;
        // Before slot 2 is bought, asking for room 2 keeps room 0 current and opens the shop
        // instead.
        Play.Run("call RoomsPanel/Buttons Toggle", "wait 1", "call RoomController ShowRoom 2");
        Assert.True(Commands.Find("RoomsPanel").transform.position.x < 0);
        Assert.True(Active("Shop"));
        Assert.Same(Play.Room(0), RoomController.Instance.CurrentRoom);

        var output = Play.Run("call Shop/BasketPage/Slots Buy 2", "call Shop Hide", "call RoomController ShowRoom 2", "wait 0.1",
            "show Rooms", "show RoomsPanel");
        Assert.Equal(0, GameValues.Diamonds);
        Assert.Same(Play.Room(2), RoomController.Instance.CurrentRoom);
        Assert.Contains("FrontDecal: [Decal2]", output);
        Assert.Contains("Room2/State: \"Available\"", output);
        Assert.Contains("Room1/State: \"Locked\"", output);
        Assert.True(Active("RoomsPanel/Buttons/Room2/Selection"));
        Assert.False(Play.Get<Animator>("Rooms/FrontDecal").enabled);

        // Room 1 opens through its ad for one breeding; after it the player is back in room 0.
        Play.Run("call UnlockRoomPopUp Show", "call UnlockRoomPopUp Activate", "call RoomController ShowRoom 1", Room1Drag, Room1Drag,
            "call Rooms/Room1 StartBreeding");
        Assert.Same(Play.Room(1), RoomController.Instance.CurrentRoom);
        // Putting TimeEnd one second in the past makes the breeding count as finished without a
        // real wait.
        Play.Room(1).TimeEnd = DateTime.Now.AddSeconds(-1);
        output = Play.Run("wait 1", "call Rooms/Room1 ShowReward", "call RewardScreen Next", "call RewardScreen Next", "call RewardScreen Next",
            "call RewardScreen Next", "call RewardScreen Next", "wait 6", "call RewardScreen GetRewards", "wait 2", "show RoomsPanel");
        Assert.Same(Play.Room(0), RoomController.Instance.CurrentRoom);
        Assert.Contains("Room1/State: \"Locked\"", output);
        // The ad unlock is not saved as a purchase, so slot 1 stays unbought after the reward.
        Assert.False(GameData.instance.slots[1].Bought);
    }

    [Fact]
    public void BasketAndSlotTryBuyOnlyWithTheDiamondsAndSaveTheirBoughtState()
    {
        Play.Start();
        var baskets = GameData.instance.baskets;
        var slots = GameData.instance.slots;
        Assert.True(baskets[0].Bought && slots[0].Bought);
        // Russian is switched on here and English is restored at the end of the test.
        Localizator.LocalizatorSetRussian();
        GameValues.Diamonds = 4;
        // Four diamonds is one short of the quick basket's price of 5. TryBuy fails and leaves the
        // balance unchanged. At exactly 5 it succeeds, spends down to 0 and saves "Bought Quick
        // Basket".
        Assert.False(baskets[1].TryBuy());
        Assert.Equal(4, GameValues.Diamonds);
        Assert.False(baskets[1].Bought);
        GameValues.Diamonds = 5;
        Assert.True(baskets[1].TryBuy());
        Assert.Equal(0, GameValues.Diamonds);
        Assert.Equal(1, PlayerPrefs.GetInt("Bought Quick Basket"));

        GameValues.Diamonds = 39;
        Assert.False(slots[2].TryBuy());
        Assert.False(PlayerPrefs.HasKey("Slot Bought 2"));
        GameValues.Diamonds = 40;
        Assert.True(slots[2].TryBuy());
        Assert.Equal(1, PlayerPrefs.GetInt("Slot Bought 2"));
        Localizator.LocalizatorSetEnglish();
    }
}
