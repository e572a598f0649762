using System.Linq;
using UnityEngine;
using Xunit;

public class SmallPartsTests
{
    [Fact]
    public void SmallPartsKeepTheirRules()
    {
        Play.Start();

        // CriticalUI plays its animator only while its rect reaches from the left edge past the width.
        var animator = Play.Get<Animator>("CriticalUI");
        Assert.True(animator.enabled);
        Play.Run("call CriticalUI set_position 60,0", "wait 0.1");
        Assert.False(animator.enabled);
        Play.Get<RectTransform>("CriticalUI").sizeDelta = new Vector2(10, 10);
        Play.Run("call CriticalUI set_position 0,0", "wait 0.1");
        Assert.False(animator.enabled);

        // GameData.Init reloads each basket at its boost's index, the slots by number, the in-app items.
        var data = GameData.instance;
        data.baskets.Clear();
        data.slots.Clear();
        data.IAPItemsData.Clear();
        data.Init();
        Assert.Equal(Enumerable.Range(0, 7), data.baskets.Select(b => (int)b.Boost));
        Assert.Equal(new[] { 0, 1, 2 }, data.slots.Select(s => s.number));
        Assert.Contains(InappScreen.IDNonConsumable_NoAds, data.IAPItemsData.Select(i => i.ID));

        // CenterOnChildred moves the shelf's container to its cats' centre, the cats staying put.
        Play.FinishComic();
        var cats = Commands.Find("Rooms/Room0/Shelf/ContainerCats").transform;
        var first = cats.GetChild(0).position;
        var second = cats.GetChild(1).position;
        Play.Run("call Rooms/Room0/Shelf/ContainerCats CenterOnChildred");
        Assert.True(cats.position == (first + second) / 2);
        Assert.True(cats.GetChild(0).position == first && cats.GetChild(1).position == second);

        // A bought basket and a bought slot keep their keys over a restart.
        GameValues.Diamonds = 45;
        Play.Run("call Shop/BasketPage/Cards/Scroll/Grid/#1 Buy", "call Shop/BasketPage/Slots Buy 2");
        Assert.Equal(0, GameValues.Diamonds);
        Play.Start(false);
        Assert.Equal(1, PlayerPrefs.GetInt("Bought Quick Basket"));
        Assert.True(GameData.instance.baskets[1].Bought && GameData.instance.slots[2].Bought);
        Assert.False(GameData.instance.baskets[2].Bought || GameData.instance.slots[1].Bought);
    }
}
