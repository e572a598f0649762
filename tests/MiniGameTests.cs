/*
 * Drives the mini-games through scripted play: the choice screen that rises while a room is
 * breeding, its paid and free cards, the memory card game and the connect game. Each test starts
 * with Breed, picks a card with StartMiniGame, then advances the clock with timed waits, because
 * cards, fades and closings happen on timers. Checks look at which objects are active, the heart
 * count, the room's end time and PlayerPrefs. For the connect game, Board, Solve, Route and Draw
 * turn the plates into numbers, find joining paths or detours, and replay them as mouse events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dordevel;
using MiniGames.Connect;
using UnityEngine;
using Xunit;

/// <summary>
/// The mini-game jobs (the mini-game choice, the memory cards, the connect game), then the rules they
/// rest on.
/// </summary>
public class MiniGameTests
{
    /// <summary>
    /// Breed runs this twice before StartBreeding, taking the first shelf cat each time, so two
    /// cats are in the basket.
    /// </summary>
    const string ToBasket = "drag Rooms/Room0/Shelf/ContainerCats/#0 Rooms/Room0/Basket";

    /// <summary>
    /// Read fresh on every use. The tests expect 5 hearts after a free card and 4 after a paid one,
    /// so one heart is spent per paid card.
    /// </summary>
    static int Hearts => PlayerData.ResourcesData.GetCurrencyAmount(CurrencyType.Heart);

    /// <summary>
    /// Reads activeSelf, so an object whose parent is off still counts as active here.
    /// </summary>
    static bool Active(string path) => Commands.Find(path).activeSelf;

    /// <summary>
    /// A first run breeding in room 0 with its end hours away and the last game long past, so the
    /// choice screen rises (the tests' clock does not move by itself).
    /// </summary>
    static Room Breed(double hours = 2)
    {
        Play.Start();
        Play.FinishComic();
        Play.Run(ToBasket, ToBasket, "call Rooms/Room0 StartBreeding");
        var room = Play.Room(0);
        // Setting the end hours ahead keeps breeding running for the whole test, so any cut in
        // time shows as a difference from this value.
        room.TimeEnd = DateTime.Now.AddHours(hours);
        // Puts the last game one second in the past, so the screen is due. The wait then lets it
        // rise.
        room.TimeGame = DateTime.Now.AddSeconds(-1);
        Play.Run("wait 0.1");
        return room;
    }

    [Fact]
    public void ChoiceScreenRisesAndOpensTheConnectGameForAHeartUntilClosed()
    {
        var room = Breed();
        Assert.True(Active("ChoiceScreen"));
        var end = room.TimeEnd;

        // The game opens between 1.9 and 2.1 seconds after the card is chosen, so the two waits
        // bracket that moment.
        Play.Run("call ChoiceScreen StartMiniGame 3", "wait 1.9");
        Assert.False(Active("ConnectGame"));
        Play.Run("wait 0.2");
        Assert.True(Active("ConnectGame") && Active("ChoiceScreen/ConnectGameTip"));
        Assert.Equal(4, Hearts);

        Play.Run("call ChoiceScreen ForceCloseGame", "wait 3.5");
        Assert.False(Active("ConnectGame") || Active("ChoiceScreen/ConnectGameTip") || Active("ChoiceScreen"));
        // Closing the game early must leave the breeding end untouched and clear the Playing flag.
        Assert.Equal(end, room.TimeEnd);
        Assert.False(GameValues.Playing);
    }

    [Fact]
    public void ChoiceCardsZeroAndOneNoHeartsAndTheVideoCard()
    {
        var room = Breed(1);
        // Card 0 opens no game and no popup and leaves the hearts at 5.
        Play.Run("call ChoiceScreen StartMiniGame 0", "wait 2.5");
        Assert.False(Active("MemoryGame") || Active("ConnectGame") || Active("Popups/LevelPopup"));
        Assert.Equal(5, Hearts);

        // HideMiniGame closes the screen after its fades; 2 s after the last game it rises again.
        room.TimeGame = DateTime.Now.AddHours(1);
        Play.Run("call MainScreen HideMiniGame", "wait 3.1");
        Assert.False(Active("ChoiceScreen"));
        room.TimeGame = DateTime.Now.AddSeconds(-1);
        Play.Run("wait 0.1", "call ChoiceScreen StartMiniGame 1", "wait 2.1");
        Assert.True(Active("Popups/LevelPopup"));
        Assert.Equal(4, Hearts);
        Play.Run("wait 3");
        // The backdrop's blue channel settles at 62/255, which is about 0.243, compared to 3
        // decimal places.
        Assert.Equal(62 / 255f, Play.Get<UnityEngine.UI.Image>("ChoiceScreen/Backdrop").color.b, 3);

        // Spends every heart, so the paid card 2 opens the add-hearts popup in place of the memory
        // game.
        PlayerData.ResourcesData.SpendCurency(CurrencyType.Heart, Hearts);
        Play.Run("call MainScreen HideMiniGame", "wait 3.1", "call ChoiceScreen StartMiniGame 2", "wait 2.1");
        Assert.True(Active("Popups/AddHeartsPopup"));
        Assert.False(Active("MemoryGame"));

        // With no video loaded, the video card shows the no-network object and never opens the
        // reward window.
        AdsPlugin.VideoLoaded = false;
        Play.Run("call ChoiceScreen/Cards/VideoCard ShowVA");
        Assert.True(Active("NoNet"));
        Assert.False(Active("RewardInfoWindow"));

        AdsPlugin.VideoLoaded = true;
        Play.Run("call ChoiceScreen/Cards/VideoCard ShowVA");
        Assert.True(Active("RewardInfoWindow"));
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured to read the logged events. The finally block restores it even
        // when an assert throws.
        Console.SetOut(log);
        try
        {
            // The button stays off while the card flies off to its ad.
            Play.Run("call RewardInfoWindow DoMethod", "wait 0.5");
            Assert.False(Play.Get<UnityEngine.UI.Button>("ChoiceScreen/Cards/VideoCard").interactable);
            Play.Run("wait 5.5");
        }
        finally
        {
            Console.SetOut(console);
        }
        // After the ad the card is gone and breeding is finished. The log holds the completion
        // event flagged as reached by video.
        Assert.False(Active("ChoiceScreen/Cards/VideoCard"));
        Assert.False(room.IsBreeding);
        Assert.Contains("breeding_complete {", log.ToString());
        Assert.Contains("video_watched=True", log.ToString());
    }

    static void Tap(string first, string second)
    {
        // Each tap is followed by 1.5 s so that the flip animation, and any turn-back of an
        // unmatched card, finishes before the next check.
        Play.Run($"mouse MemoryGame/{first} down", "wait 1.5", $"mouse MemoryGame/{second} down", "wait 1.5");
    }

    [Fact]
    public void MemoryGameWonPairByPairCutsTheBreedingTime()
    {
        var room = Breed();
        Play.Run("call ChoiceScreen StartMiniGame 2", "wait 2.1");
        Assert.True(Active("MemoryGame"));
        Assert.Equal(4, Hearts);
        // The board always has 12 cards named Card0 to Card11. Grouping by Type must give 6 pairs
        // with matching fronts, and 6 different fronts in all.
        var cards = Enumerable.Range(0, 12).Select(i => Play.Get<Card>("MemoryGame/Card" + i)).ToArray();
        var pairs = cards.GroupBy(c => c.Type).Select(g => g.ToArray()).ToArray();
        Assert.Equal(6, pairs.Length);
        Assert.All(pairs, p => Assert.True(p.Length == 2 && p[0].FrontImage == p[1].FrontImage));
        Assert.Equal(6, cards.Select(c => c.FrontImage).Distinct().Count());
        // Taps during the first 4 s could land while the cards are still being dealt, so none are
        // made until this wait is over.
        Play.Run("wait 4");
        var end = room.TimeEnd;

        // A first card from pair 0 and a first card from pair 1 don't match. Both turn back face
        // down and show their back sprite again.
        Tap(pairs[0][0].name, pairs[1][0].name);
        Assert.All(cards, c => Assert.False(c.FaceUp || c.Opened));
        Assert.Equal(pairs[0][0].BackImage, pairs[0][0].GetComponent<SpriteRenderer>().sprite);

        foreach (var pair in pairs.Take(5))
            Tap(pair[0].name, pair[1].name);
        Assert.True(pairs[0][1].Opened && pairs[0][1].FaceUp);
        Assert.Equal(pairs[0][1].FrontImage, pairs[0][1].GetComponent<SpriteRenderer>().sprite);
        Play.Run("wait 3");
        Assert.True(Active("MemoryGame"));
        // Five matched pairs stay open, yet the time is cut only when the last pair is found.
        Assert.Equal(end, room.TimeEnd);

        Tap(pairs[5][0].name, pairs[5][1].name);
        Play.Run("wait 7");
        Assert.False(Active("MemoryGame"));
        Assert.All(cards, c => Assert.False(c.Opened));
        // A win cuts exactly one hour: 3600 seconds. The new end is saved to PlayerPrefs as its
        // ToBinary string, and the timer label reads "-60 min".
        Assert.Equal(3600, (end - room.TimeEnd).TotalSeconds);
        Assert.Equal(room.TimeEnd.ToBinary().ToString(), PlayerPrefs.GetString("Room 0 TimeEnd"));
        Assert.Equal("-60 min", room.TimerObject.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(GameValues.Playing);
    }

    [Fact]
    public void MemoryCardsIgnoreTapsWhileDealtAndOnOpenCards()
    {
        Breed();
        // Card0 is tapped 2.1 s after the choice, while the deal is still running. It stays face
        // down, so the tap was ignored.
        Play.Run("call ChoiceScreen StartMiniGame 2", "wait 2.1", "mouse MemoryGame/Card0 down", "wait 1.5");
        var cards = Enumerable.Range(0, 12).Select(i => Play.Get<Card>("MemoryGame/Card" + i)).ToArray();
        Assert.False(cards[0].FaceUp);

        Play.Run("wait 3");
        var pair = cards.Where(c => c.Type == cards[0].Type).ToArray();
        // Tapping the same card twice leaves it face up; the second tap does not turn it back.
        Play.Run("mouse MemoryGame/Card0 down", "wait 1.5", "mouse MemoryGame/Card0 down", "wait 1.5");
        Assert.True(cards[0].FaceUp);
        // After the pair is matched, tapping Card0 again changes nothing: both cards stay opened
        // and face up.
        Play.Run($"mouse MemoryGame/{pair[1].name} down", "wait 1.5", "mouse MemoryGame/Card0 down", "wait 1.5");
        Assert.True(pair.All(c => c.Opened && c.FaceUp));
    }

    // The connect board as numbers, plate = y * 5 + x: 0 empty, 32 blocked, else a piece.
    static int[] Board(Plate[] plates)
    {
        // The grid has 5 columns and 7 rows, so the plate at x = 2, y = 3 is index 17. Piece
        // values are the enum value plus one, which keeps them clear of 0 for empty.
        return plates.Select(p => p.myType == PlateType.Empty ? 0 : p.myType == PlateType.None ? 32 : (int)p.myType + 1).ToArray();
    }

    static IEnumerable<int> Neighbours(int i)
    {
        // Left is offered only when x > 0 and right only when x < 4, so moves never wrap between
        // rows. Up and down are dropped outside 0..34. For example, 5 (x = 0) gives 6, 0 and 10.
        return new[] { i % 5 > 0 ? i - 1 : -1, i % 5 < 4 ? i + 1 : -1, i - 5, i + 5 }.Where(n => n >= 0 && n < 35);
    }

    /// <summary>
    /// Paths joining the two pieces of each kind without crossing (plate indices, piece to piece),
    /// or null when there are none.
    /// </summary>
    static List<List<int>> Solve(int[] board)
    {
        // Piece indices are grouped by value. GroupBy keeps the order in which values first
        // appear, so pair[0] is the lower index of each kind and the path starts there.
        var pairs = Enumerable.Range(0, 35).Where(i => board[i] > 0 && board[i] < 32).GroupBy(i => board[i]).Select(g => g.ToArray()).ToList();
        // Every non-empty cell starts as used, pieces included. Paths can then cross only empty
        // cells, and each cell they take is claimed for later pairs.
        var used = new HashSet<int>(Enumerable.Range(0, 35).Where(i => board[i] != 0));
        var paths = new List<List<int>>();
        bool Walk(List<int> path)
        {
            // Works on the newest path, so paths.Count - 1 picks the pair being joined.
            var pair = pairs[paths.Count - 1];
            foreach (var next in Neighbours(path[^1]))
            {
                // The target piece is tested before the used check, because it is itself marked
                // used. Reaching it hands over to Join, which begins the next pair.
                if (next == pair[1] && Join(path, next))
                    return true;
                if (used.Contains(next))
                    continue;
                used.Add(next);
                path.Add(next);
                if (Walk(path))
                    return true;
                // Backtrack: the cell is freed and dropped, so another branch, or an earlier pair,
                // can try it.
                used.Remove(next);
                path.RemoveAt(path.Count - 1);
            }
            return false;
        }
        bool Join(List<int> done, int last)
        {
            // The first call passes null because there is no finished path to extend. Later calls
            // add the target piece as the path's last cell and take it back if the remaining pairs
            // fail.
            done?.Add(last);
            if (paths.Count == pairs.Count)
                return true;
            paths.Add(new List<int> { pairs[paths.Count][0] });
            if (Walk(paths[^1]))
                return true;
            paths.RemoveAt(paths.Count - 1);
            done?.RemoveAt(done.Count - 1);
            return false;
        }
        // A board without pieces returns an empty list rather than null, since Join succeeds at
        // once when 0 pairs are left.
        return Join(null, 0) ? paths : null;
    }

    /// <summary>
    /// The shortest way from a plate through empty cells to one that goal accepts (without the start).
    /// </summary>
    static List<int> Route(int[] board, int start, Func<int, bool> goal)
    {
        // from maps each reached cell to the cell it was reached from, with -1 for the start. It
        // also marks cells as seen, so the breadth-first search never queues a cell twice.
        var from = new Dictionary<int, int> { [start] = -1 };
        for (var todo = new Queue<int>(new[] { start }); todo.Count > 0;)
        {
            int at = todo.Dequeue();
            // The start is never accepted as its own goal, even when goal would accept it.
            if (at != start && goal(at))
            {
                var way = new List<int>();
                // Follows from back to the start, building the way from the first step to the goal
                // cell, with the start left out.
                for (; at != start; at = from[at])
                    way.Insert(0, at);
                return way;
            }
            // Goal cells can be entered even when not empty, such as a blocked plate or a piece.
            // The search ends as soon as one is dequeued, so a goal cell is never expanded.
            foreach (var next in Neighbours(at).Where(n => !from.ContainsKey(n) && (goal(n) || board[n] == 0)))
            {
                from[next] = at;
                todo.Enqueue(next);
            }
        }
        return null;
    }

    static void Draw(int start, IEnumerable<int> cells, bool release = true)
    {
        var taps = cells.Select(i => $"mouse ConnectGame/Plate{i} enter").Prepend($"mouse ConnectGame/Plate{start} down");
        // The release is sent on the start plate, not the last one entered. With release off, the
        // drawing stays open for a further enter.
        Play.Run(taps.Concat(release ? new[] { $"mouse ConnectGame/Plate{start} up" } : new string[0]).ToArray());
    }

    [Fact]
    public void ConnectGameWonByJoiningEveryPairCutsTheBreedingTime()
    {
        var room = Breed();
        Play.Run("call ChoiceScreen StartMiniGame 3", "wait 6");
        var game = Play.Get<MapController>("ConnectGame");
        var plates = Enumerable.Range(0, 35).Select(i => Play.Get<Plate>("ConnectGame/Plate" + i)).ToArray();
        var paths = Solve(Board(plates));
        var end = room.TimeEnd;

        // Released before the other piece: the path is cancelled.
        Draw(paths[0][0], paths[0].Skip(1).Take(paths[0].Count - 2));
        Assert.Empty(game.Paths[plates[paths[0][0]].myColorIndex]);
        Assert.Equal(PlateType.Empty, plates[paths[0][1]].child_type);

        foreach (var path in paths)
        {
            Assert.False(game.CheckWin());
            Draw(path[0], path.Skip(1));
            // Every completed path leaves a sprite named Path on its first cell after the piece.
            // CheckWin turns true only after the last pair.
            Assert.Contains(plates[path[1]].GetComponentsInChildren<SpriteRenderer>(), r => r.name == "Path");
        }
        Assert.True(game.CheckWin());
        Play.Run("wait 8");
        Assert.False(Active("ConnectGame"));
        Assert.All(plates, p => Assert.Equal(PlateType.Empty, p.myType));
        Assert.Equal(3600, (end - room.TimeEnd).TotalSeconds);
    }

    [Fact]
    public void ConnectPathClosesOnItsPieceAndIsCancelledByABlockedCellAnotherPathOrAWrongPiece()
    {
        Breed();
        // Seeds Unity's random generator, so each run starts from the same random state.
        UnityEngine.Random.InitState(7);
        Play.Run("call ChoiceScreen StartMiniGame 3", "wait 6");
        var game = Play.Get<MapController>("ConnectGame");
        var plates = Enumerable.Range(0, 35).Select(i => Play.Get<Plate>("ConnectGame/Plate" + i)).ToArray();
        var board = Board(plates);
        var paths = Solve(board);
        int a = paths[0][0];
        var ownPath = game.Paths[plates[a].myColorIndex];

        // Steers toward the nearest blocked plate. Every cell but the last is drawn, so the open
        // path holds the start plus way.Count - 1 cells.
        var way = Route(board, a, i => board[i] == 32);
        Draw(a, way.Take(way.Count - 1), false);
        Assert.Equal(way.Count, ownPath.Count);
        // Entering the blocked plate empties the open path and ends drawing.
        Play.Run($"mouse ConnectGame/Plate{way[^1]} enter");
        Assert.Empty(ownPath);
        Assert.False(game.Drawing);

        var other = paths[1];
        Draw(other[0], other.Skip(1));
        var otherPath = game.Paths[plates[other[0]].myColorIndex];
        var closed = otherPath.ToList();
        Assert.Equal(plates[other[0]], closed[0]);
        Assert.Equal(plates[other[^1]], closed[other.Count - 1]);
        Assert.False(game.Drawing || game.CheckWin());

        // A wrong piece (here the closed path's) cancels the path drawn and leaves the closed one whole.
        var walled = board.Select((c, i) => other.Contains(i) ? 32 : c).ToArray();
        // Ends on one of the other path's pieces, which is a wrong piece for the path being drawn.
        way = Route(walled, a, i => i == other[0] || i == other[^1]);
        Draw(a, way);
        Assert.Empty(ownPath);
        Assert.All(way.Take(way.Count - 1), i => Assert.Equal(PlateType.Empty, plates[i].child_type));
        Assert.Equal(closed, otherPath);

        // Ends on a middle cell of the closed path. Entering it empties that path, and drawing
        // stops.
        way = Route(walled, a, i => other.Skip(1).SkipLast(1).Contains(i));
        Draw(a, way);
        Assert.Empty(otherPath);
        Assert.False(game.Drawing);
    }

    [Fact]
    public void MapsFileGivesSolvableSevenByFiveGridsLaidOnThePlates()
    {
        Play.Start();
        Play.Run("call ConnectGame Show");
        var game = Play.Get<MapController>("ConnectGame");
        // Reads the private _maps field by reflection. It is filled once Show has run.
        var maps = (List<int[][]>)typeof(MapController).GetField("_maps", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
        Assert.Equal(4, maps.Count);
        foreach (var map in maps)
        {
            Assert.True(map.Length == 7 && map.All(row => row.Length == 5));
            var cells = map.SelectMany(row => row).ToArray();
            // Pieces 1 to 4 each appear exactly twice. The only other values are 0 (empty) and 32
            // (blocked), and Solve must find a full joining.
            Assert.All(new[] { 1, 2, 3, 4 }, v => Assert.Equal(2, cells.Count(c => c == v)));
            Assert.All(cells, c => Assert.Contains(c, new[] { 0, 1, 2, 3, 4, 32 }));
            Assert.NotNull(Solve(cells));
        }

        var shown = ((int[][])typeof(MapController).GetField("_map", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game)).SelectMany(row => row).ToArray();
        var plates = Enumerable.Range(0, 35).Select(i => Play.Get<Plate>("ConnectGame/Plate" + i)).ToArray();
        // The shown map, read row by row, must match the plates as empty, blocked or piece. Piece
        // numbers are reduced to 1, since plate types need not equal the map's values.
        Assert.Equal(shown.Select(c => c == 0 ? 0 : c == 32 ? 32 : 1), Board(plates).Select(c => c == 0 ? 0 : c == 32 ? 32 : 1));
        Assert.Equal(4, plates.Where(p => p.myType <= PlateType.Piece4).Select(p => game.ColorByType[p.myType]).Distinct().Count());
    }
}
