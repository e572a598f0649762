/*
 * Drives a room's breeding through Play commands and direct calls. It checks saved PlayerPrefs,
 * the room's widgets and the static GameValues, MyTimer and BoostersControllerCat. Play.Start()
 * begins a fresh game, with two cats open in the first book and 8 diamonds, and Play.Start(false)
 * restarts on what was saved. Tests that depend on draws seed UnityEngine.Random first. Tests that
 * set booster state by hand set IsBoosting back to false before they end.
 */
using System;
using System.Linq;
using System.Reflection;
using Dordevel;
using Screens;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The breeding jobs (shelf and pads, breeding and its reward, the match-3 path and hearts, a restart
/// while breeding), then the rules they rest on.
/// </summary>
public class BreedingTests
{
    /// <summary>
    /// The first call puts the cat on the left pad and the second on the right.
    /// </summary>
    const string ToBasket = "drag Rooms/Room0/Shelf/ContainerCats/#0 Rooms/Room0/Basket";

    static int Hearts => PlayerData.ResourcesData.GetCurrencyAmount(CurrencyType.Heart);

    [Fact]
    public void ShelfCatsTakeTheFreePadsOrGoBack()
    {
        Play.Start();
        Play.FinishComic();
        var room = Play.Room(0);
        var cats = room.LocalShelf.ContainerCats;
        Assert.Equal(2, cats.childCount);
        Assert.False(room.LocalShelf.GetComponent<ScrollRect>().enabled);
        Assert.True(cats.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.Equal(new Vector3(93, 245, 0), ((RectTransform)cats.GetChild(1)).anchoredPosition3D);
        float x = cats.anchoredPosition.x;
        // Scrolling moves the cats linearly: 0.5 shifts them left by half the content width, and 0
        // puts them back.
        Play.Run("call Rooms/Room0/Shelf set_horizontalNormalizedPosition 0.5");
        Assert.Equal(x - cats.rect.width / 2, cats.anchoredPosition.x);
        Play.Run("call Rooms/Room0/Shelf set_horizontalNormalizedPosition 0");
        Assert.Equal(x, cats.anchoredPosition.x);

        var first = cats.GetChild(0);
        var place = first.localPosition;
        // A drop outside the pads returns the cat to its old parent and spot and sets no tutorial
        // key.
        Play.Run("drag Rooms/Room0/Shelf/ContainerCats/#0 Topbar");
        Assert.Equal(cats, first.parent);
        Assert.Equal(place, first.localPosition);
        Assert.True(room.LeftPadFree);
        Assert.False(PlayerPrefs.HasKey("Tutorial Moving Cats"));

        Play.Run(ToBasket);
        Assert.Equal(room.SelectPadLeft, first.parent);
        Assert.Same(first.GetComponent<ShelfCat>(), room.CurrentCats[0]);
        Assert.True(PlayerPrefs.HasKey("Tutorial Moving Cats"));
        // The start button shows only once both pads are taken.
        Assert.False(room.ButtonStart.activeSelf);
        Play.Run(ToBasket);
        Assert.False(room.RightPadFree);
        Assert.True(room.ButtonStart.activeSelf);
        float y = room.ButtonStart.transform.position.y;
        // After 1.1 s the start button has moved and the Finger stands at x = -10.
        Play.Run("wait 1.1");
        Assert.NotEqual(y, room.ButtonStart.transform.position.y);
        Assert.Equal(-10, Finger.Instance.transform.position.x, 2);
    }

    [Fact]
    public void BreedingCompletesAndItsRewardReachesTopBarAndShelf()
    {
        Play.Start();
        Play.FinishComic();
        var room = Play.Room(0);
        Play.Run(ToBasket, ToBasket, "call Rooms/Room0 StartBreeding");
        // A fresh book's first breeding lasts 10 s, as the breed-time test also shows.
        Assert.Equal(10, (room.TimeEnd - room.TimeStart).TotalSeconds);
        // The end time is saved as DateTime.ToBinary text, and the code of the right pad's cat, 1,
        // is saved too.
        Assert.Equal(room.TimeEnd.ToBinary().ToString(), PlayerPrefs.GetString("Room 0 TimeEnd"));
        Assert.Equal(1, PlayerPrefs.GetInt("Room 0 Breeding"));
        Assert.Equal(1, PlayerPrefs.GetInt("Room 0 Cat right"));
        Assert.True(LocalNotification.Pending.ContainsKey(2));
        Assert.True(room.Shaman.gameObject.activeSelf && room.TimerObject.gameObject.activeSelf);

        // A day after the end: AddCoupleNewCat brings the first unopened cat.
        UnityEngine.Random.InitState(6);
        // With the end a day back, one 1.5 s wait finishes the breeding and frees both pads.
        room.TimeEnd = DateTime.Now.AddHours(-24);
        Play.Run("wait 1.5");
        Assert.True(room.GR_Button.activeSelf && room.LeftPadFree && room.RightPadFree);
        Assert.False(room.Shaman.gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Room 0 Breeding"));

        var screen = Play.Get<RewardScreen>("RewardScreen");
        Play.Run("call Rooms/Room0 ShowReward");
        // FinalRewardPanel is left out, so only the cat cards are counted and stepped through.
        var cards = screen.GetComponentsInChildren<Panel>(true).Where(p => p != screen.FinalRewardPanel).ToArray();
        Assert.IsType<RewardPanelNewCat>(cards[0]);
        // The first card is a new cat, and the count is catRewardMaxCount or one less.
        Assert.InRange(cards.Length, GameValues.catRewardMaxCount - 1, GameValues.catRewardMaxCount);
        foreach (var card in cards)
            Play.Run("call RewardScreen Next");
        Assert.True(screen.FinalRewardPanel.gameObject.activeSelf);
        int essence = int.Parse(screen.FinalRewardEssenseCount.text.Substring(1));
        int diamonds = int.Parse(screen.FinalRewardDiamondText.text.Substring(1));
        Play.Run("wait 6");
        // After 6 s the finish button has reached its resting y of -3.
        Assert.Equal(-3, screen.ButtonFinish.transform.position.y, 2);
        Play.Run("call RewardScreen GetRewards", "wait 1");

        var book = CatController.Instance.currentBook;
        Assert.True(book.Cats[2].Opened);
        // The two cats of a fresh book plus one per new-cat card.
        Assert.Equal(2 + cards.Count(c => c is RewardPanelNewCat), book.CatsOpened);
        Assert.Equal(essence, GameValues.Money);
        Assert.Equal(essence.ToString(), Play.Get<Topbar>("Topbar").MoneyText.text);
        Assert.Equal((8 + diamonds).ToString(), Play.Get<Topbar>("Topbar").DiamondText.text);
        // Progress is opened cats over the 8 of a book.
        Assert.Equal(book.CatsOpened / 8f, Play.Get<Topbar>("Topbar").BookProgress.fillAmount);
        Assert.Equal(book.CatsOpened, room.LocalShelf.ContainerCats.childCount);
    }

    [Fact]
    public void Match3BreedingSpendsHeartsAndAsksForMoreWhenNoneAreLeft()
    {
        Play.Start();
        var book = CatController.Instance.currentBook;
        // A third opened cat, saved and restarted, takes the book off its 10-second first
        // breeding.
        book.Cats[2].Opened = true;
        book.CatsOpened = 3;
        book.Save();
        Play.Start(false);
        Play.FinishComic();
        var room = Play.Room(0);

        // The match-3 start spends a heart, leaving 4, and starts the refill timer; the breeding's
        // times are set only after the 3.5 s wait.
        Play.Run(ToBasket, ToBasket, "call Rooms/Room0 StartBreedingMatch3");
        Assert.Equal(4, Hearts);
        Assert.True(MyTimer.HasCustomeTimer(MyTimer.heartKey));
        Assert.True(room.flyingEssence.gameObject.activeSelf);
        Play.Run("wait 3.5");
        Assert.Equal(216000, (room.TimeEnd - room.TimeStart).TotalSeconds);
        Assert.Equal(1, PlayerPrefs.GetInt("Room 0 Breeding"));
        Play.Run("wait 3");
        // Three more seconds open the level popup, and no further heart is spent.
        Assert.True(Play.Get<LevelPopup>("Popups/LevelPopup").gameObject.activeSelf);
        Assert.Equal(4, Hearts);
        Play.Run("call Rooms/Room0 CardStartBreeding");
        Assert.Equal(room.TimeStart, room.TimeEnd);

        // The last heart goes: the refill notification is set, the level takes no other; then no
        // heart, no start.
        PlayerData.ResourcesData.SpendCurency(CurrencyType.Heart, 3);
        Commands.Find("Popups/LevelPopup").SetActive(false);
        Play.Run("call Rooms/Room0 StartBreedingMatch3");
        Assert.Equal(0, Hearts);
        Assert.Equal(GameValues.maxHearts * MyTimer.heartRestorePeriod, LocalNotification.Pending[2].DelaySeconds);
        Play.Run("wait 6.5");
        Assert.True(Play.Get<LevelPopup>("Popups/LevelPopup").gameObject.activeSelf);
        Assert.Equal(0, Hearts);
        var end = room.TimeEnd;
        Play.Run("call Rooms/Room0 StartBreedingMatch3", "wait 4");
        Assert.True(Play.Get<AddHeartsPopup>("Popups/AddHeartsPopup").gameObject.activeSelf);
        Assert.Equal(end, room.TimeEnd);
    }

    [Fact]
    public void RestartRestoresABreedingAndAMatch3WinFinishesIt()
    {
        Play.Start();
        Play.FinishComic();
        // Cat #1 goes to the left pad first, so the pair reloads as codes 1 then 0.
        Play.Run("drag Rooms/Room0/Shelf/ContainerCats/#1 Rooms/Room0/Basket", ToBasket, "call Rooms/Room0 StartBreeding");
        var end = Play.Room(0).TimeEnd;

        Play.Start(false);
        Play.FinishComic();
        var room = Play.Room(0);
        Assert.True(room.IsBreeding);
        Assert.Equal(end, room.TimeEnd);
        Assert.Equal(new[] { 1, 0 }, room.CurrentCats.Select(c => c.Code));
        Assert.True(room.Shaman.gameObject.activeSelf && room.TimerObject.gameObject.activeSelf);
        Assert.False(room.SelectPadLeft.gameObject.activeSelf || room.ButtonStart.activeSelf);

        // JellyWin set before rebuilding the scene acts as a won match-3 level: the rebuilt room
        // ends the breeding and clears the flag.
        GameValues.JellyWin = true;
        Scene.Build();
        Scene.Frames(0.1f);
        Play.FinishComic();
        room = Play.Room(0);
        Assert.False(room.IsBreeding || GameValues.JellyWin);
        Assert.True(room.GR_Button.activeSelf);
        Play.Run("call Rooms/Room0 ShowReward");
        Assert.True(Play.Get<RewardScreen>("RewardScreen").gameObject.activeSelf);
    }

    [Fact]
    public void BreedingOpensAndCountsNewCatsWithinTheMaximum()
    {
        Play.Start();
        var controller = CatController.Instance;
        var book = controller.currentBook;
        // Wraps a book cat as a parent, with only its Cat set.
        ShelfCat Parent(int i) => new ShelfCat { Cat = book.Cats[i] };

        // At 100 % every draw succeeds, so the reward is the first four cats in order. Parents 0
        // and 1 come again (OpenedTimes 2), and cats 2 and 3 are newly opened (OpenedTimes 1),
        // making 4 opened. Cat 0's chance then falls from 100 to 5.
        book.Cats.ForEach(c => c.Percent = 100);
        var reward = controller.AddCouple(Parent(0), Parent(1));
        Assert.Equal(book.Cats.Take(GameValues.catRewardMaxCount), reward);
        Assert.Equal(4, book.CatsOpened);
        Assert.Equal(4, PlayerPrefs.GetInt("Book 1 Opened"));
        Assert.True(book.Cats[3].Opened && book.Cats[0].Used && book.Cats[1].Used);
        Assert.Equal(new[] { 2, 2, 1, 1 }, reward.Select(c => c.OpenedTimes));
        Assert.Equal(5, book.Cats[0].Percent);

        // At the lowest chance the pass repeats until at least three different cats are drawn.
        UnityEngine.Random.InitState(1);
        // Seed 1 at a 5 % chance: the first unopened cat, index 4, still comes first, with 3 or 4
        // cats and no repeats.
        book.Cats.ForEach(c => c.Percent = 5);
        reward = controller.AddCoupleNewCat(Parent(0), Parent(1));
        Assert.Same(book.Cats[4], reward[0]);
        Assert.InRange(reward.Length, GameValues.catRewardMaxCount - 1, GameValues.catRewardMaxCount);
        Assert.Equal(reward.Length, reward.Distinct().Count());
        Assert.Equal(book.Cats.Count(c => c.Opened), book.CatsOpened);
    }

    [Fact]
    public void BreedTimeFollowsBookCatsBoosterAndBasket()
    {
        Play.Start();
        var books = CatController.Instance;
        // Sets the book, the room basket and the static booster state, then reads
        // BreedingController's time in seconds.
        int Time(int book, BasketBoosters basket, bool boosting, int booster = 1)
        {
            books.currentBook = books.Books[book];
            Play.Room(0).currentBasket = GameData.instance.baskets[(int)basket];
            BoostersControllerCat.IsBoosting = boosting;
            GameValues.CurrentBooster = booster;
            return BreedingController.Instance.GetBreedTime();
        }

        // Book 0 with two opened cats takes 10 s and ignores the booster, and ReduceTimeBreeding
        // takes 7 off: 10 - 7 = 3.
        Assert.Equal(10, Time(0, BasketBoosters.None, true));
        Assert.Equal(3, Time(0, BasketBoosters.ReduceTimeBreeding, false));
        // With three opened cats, book 0 takes the normal MyTimer.breedTime, still untouched by
        // the booster.
        books.Books[0].CatsOpened = 3;
        Assert.Equal(MyTimer.breedTime, Time(0, BasketBoosters.None, true));
        Assert.Equal(MyTimer.breedTime - 7, Time(0, BasketBoosters.ReduceTimeBreeding, false));
        // Book 1: booster 2 leaves the time unchanged, and booster 1 while boosting gives 0.8 of
        // it, or 0.75 with a BoostBooster basket. ReduceTimeBreeding subtracts its 7 s after the
        // 0.8.
        Assert.Equal(MyTimer.breedTime, Time(1, BasketBoosters.None, false));
        Assert.Equal(MyTimer.breedTime, Time(1, BasketBoosters.None, true, 2));
        Assert.Equal((int)(0.8f * MyTimer.breedTime), Time(1, BasketBoosters.None, true));
        Assert.Equal((int)(0.75f * MyTimer.breedTime), Time(1, BasketBoosters.BoostBooster, true));
        Assert.Equal((int)(0.8f * MyTimer.breedTime - 7), Time(1, BasketBoosters.ReduceTimeBreeding, true));
        // IsBoosting is static, so it is set back before the next test starts.
        BoostersControllerCat.IsBoosting = false;
    }

    [Fact]
    public void RewardSummaryAddsFullSetBasketAndBoosterBonuses()
    {
        Play.Start();
        var screen = Play.Get<RewardScreen>("RewardScreen");
        var cats = CatController.Instance.currentBook.Cats;
        // Shows the first count cats with the given basket and steps through them. It checks the
        // essence and diamond texts against the rolls shown and that GetRewards adds exactly those
        // amounts.
        void Summary(int count, BasketBoosters basket, Func<int, int> essence, int diamonds)
        {
            Play.Room(0).currentBasket = GameData.instance.baskets[(int)basket];
            screen.Show(cats.Take(count).ToArray());
            for (int i = 0; i < count; i++)
                Play.Run("call RewardScreen Next");
            // Only the first three final cards carry a roll, read from child 5 without its "+".
            var rolls = screen.FinalRewardCats.Take(Math.Min(count, 3)).Select(c => int.Parse(c.transform.GetChild(5).GetComponent<Text>().text.Substring(1))).ToArray();
            Assert.All(rolls, r => Assert.Contains(r, new[] { 10, 25, 50 }));
            Assert.Equal("+" + essence(rolls.Sum()), screen.FinalRewardEssenseCount.text);
            Assert.Equal("+" + diamonds, screen.FinalRewardDiamondText.text);
            int money = GameValues.Money, before = GameValues.Diamonds;
            Play.Run("call RewardScreen GetRewards");
            Assert.Equal(money + essence(rolls.Sum()), GameValues.Money);
            Assert.Equal(before + diamonds, GameValues.Diamonds);
        }

        Summary(2, BasketBoosters.None, e => e, 0);
        // MoreCrystall adds one diamond and leaves essence as rolled.
        Summary(2, BasketBoosters.MoreCrystall, e => e, 1);
        // Four cats multiply essence by 1.8 and MoreEssence then by 1.1, each step truncated:
        // rolls 50, 50, 50 give 150, then 270, then 297.
        Summary(4, BasketBoosters.MoreEssence, e => (int)((int)(e * 1.8f) * 1.1f), 1);
        // EssenseIncome raises three cats' essence by a fifth.
        Summary(3, BasketBoosters.EssenseIncome, e => (int)(e * 1.2f), 0);
        BoostersControllerCat.IsBoosting = true;
        GameValues.CurrentBooster = 2;
        // Booster 2 with a BoostBooster basket gives × 1.25 after the four-cat 1.8.
        Summary(4, BasketBoosters.BoostBooster, e => (int)((int)(e * 1.8f) * 1.25f), 1);
        BoostersControllerCat.IsBoosting = false;
    }

    [Fact]
    public void HeartsComeBackForWholePeriodsUpToTheMaximum()
    {
        Play.Start();
        // Saves a heart count and a refill timer started the given seconds ago, then restarts so
        // that loading restores hearts.
        void Away(int hearts, int seconds)
        {
            PlayerPrefs.SetInt("PlayerData Heart", hearts);
            PlayerPrefs.SetString(MyTimer.heartKey, DateTime.Now.AddSeconds(-seconds).ToBinary().ToString());
            Play.Start(false);
        }

        // 1 heart plus 2 whole periods gives 3, and the 100 s left over stay on the timer (up to
        // 110 s allowing for the run).
        Away(1, 2 * MyTimer.heartRestorePeriod + 100);
        Assert.Equal(3, Hearts);
        Assert.InRange(MyTimer.GetCustomeTimeInSeconds(MyTimer.heartKey), 100, 110);
        // 3 hearts plus 10 periods stops at maxHearts, and with nothing left to restore the timer
        // is removed.
        Away(3, 10 * MyTimer.heartRestorePeriod);
        Assert.Equal(GameValues.maxHearts, Hearts);
        Assert.False(MyTimer.HasCustomeTimer(MyTimer.heartKey));
    }

    [Fact]
    public void MiniGameChoiceOpensOnlyWhileBreedingWithTimeLeft()
    {
        Play.Start();
        Play.FinishComic();
        var room = Play.Room(0);
        var choice = ScreenControllerCat.Instance.choiceScreen.gameObject;
        // ShowMiniGames is private, so it is called by reflection.
        var showMiniGames = typeof(Room).GetMethod("ShowMiniGames", BindingFlags.Instance | BindingFlags.NonPublic);
        // Sets the time left, the time since the last mini-game and the timer's _decreasing flag,
        // calls ShowMiniGames and reports whether the choice screen opened.
        bool Opens(double left, bool decreasing = false, double sinceGame = 1)
        {
            choice.SetActive(false);
            room.TimeEnd = DateTime.Now.AddSeconds(left);
            room.TimeGame = DateTime.Now.AddSeconds(-sinceGame);
            room.TimerObject._decreasing = decreasing;
            showMiniGames.Invoke(room, null);
            return choice.activeSelf;
        }

        // With no breeding yet, the choice does not open.
        Assert.False(Opens(3600));
        Play.Run(ToBasket, ToBasket, "call Rooms/Room0 StartBreeding");
        // A last game 60 s in the future blocks it.
        Assert.False(Opens(3600, sinceGame: -60));
        Assert.True(Opens(3600));
        // 10 s left is too few and 15 s is enough; with a decreasing timer the limit lies between
        // 59 and 65 s.
        Assert.False(Opens(10));
        Assert.True(Opens(15));
        Assert.False(Opens(59, true));
        Assert.True(Opens(65, true));
    }
}
