using System;
using Dordevel;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartSetsUpRoomsShelfTopBarAndDailyScreen()
    {
        Play.Start();
        var output = Play.Run("show Topbar", "show DailyScreen", "show Chest");

        Assert.Contains("MoneyText: \"0\"", output);
        Assert.Contains("DiamondText: \"8\"", output);
        Assert.Contains("DailyScreen (active)", output);
        Assert.Contains("Chest (active)", output);
        Assert.Equal(2, Play.Room(0).LocalShelf.ContainerCats.childCount);
        Assert.True(LocalNotification.Pending.ContainsKey(1));
        Assert.Equal(1, PlayerPrefs.GetInt("runs"));
        Assert.Equal(0, GameData.instance.baskets.IndexOf(Play.Room(0).currentBasket));
    }
}
