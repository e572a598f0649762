/*
 * Tests of the book screen and its bookkeeping, run through Play. Each test starts a game, runs
 * call, show and drag commands against scene paths, then checks the text the show commands return,
 * components fetched by path, PlayerPrefs and BookController.Instance. Play.Start() begins a fresh
 * game, and Play.Start(false) restarts on what was saved, as the save-and-load test shows. The
 * tests use that restart by writing PlayerPrefs first.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BookTests
{
    /// <summary>
    /// Command prefix that takes a cat index and a method, so Cats + "2 OnPointerClick" reads "call
    /// Books/Book/Cats/Cat2 OnPointerClick".
    /// </summary>
    const string Cats = "call Books/Book/Cats/Cat";

    /// <summary>
    /// Sprite name of the top bar book button: "NotRead" until the current book is read, then
    /// "Read".
    /// </summary>
    static string BookButton => Play.Get<Image>("Topbar/BookButton").sprite.name;

    [Fact]
    public void BooksShowCatDetailsBookOverNewBookAndBuying()
    {
        Play.Start();
        Play.FinishComic();
        // Cat 2 is locked in a fresh book, as the next assert checks, so after clicking cats 0 and
        // 2 the book is still not read.
        var output = Play.Run("call MainScreen ShowBooks", Cats + "0 OnPointerClick", Cats + "2 OnPointerClick", "show PanelInfo");
        Assert.Contains("Cat2/Name: \"Locked\"", Play.Run("show Books/Book"));
        Assert.Contains("NameCat: \"Biscuit\"", output);
        Assert.Equal("NotRead", BookButton);
        // Cat 1 completes the two cats a fresh book has open, so book 1 turns read while book 2
        // stays locked.
        output = Play.Run(Cats + "1 OnPointerClick", "show Books/Roulette");
        Assert.Contains("Book1: [Read]", output);
        Assert.Contains("Book2: [Locked]", output);
        Assert.Equal("Read", BookButton);

        // Every cat of book 1 open: the new-book panel at the next start, the book-over panel
        // once both pads are taken, then book 3 bought from the roulette.
        for (int i = 0; i < 8; i++)
            PlayerPrefs.SetInt("Book 1" + i, 1);
        // The loop's keys run "Book 10" to "Book 17", each index appended to "Book 1". The opened
        // count of 8 matches them and gives the full progress bar asserted below.
        PlayerPrefs.SetInt("Book 1 Opened", 8);
        // Exactly the 30 the third book costs, so buying it leaves DiamondText at "0".
        PlayerPrefs.SetInt("Diamonds", 30);
        Play.Start(false);
        Assert.Contains("Book: [NewBook0]", Play.Run("show NewBookPanel"));
        Assert.Equal(1f, Play.Get<Image>("Topbar/BookProgress").fillAmount);
        Play.FinishComic();
        output = Play.Run("drag Rooms/Room0/Shelf/ContainerCats/#0 Rooms/Room0/Basket",
            "drag Rooms/Room0/Shelf/ContainerCats/#0 Rooms/Room0/Basket", "show BookIsOverPanel",
            "call BookIsOverPanel ChooseNextBoox", "call Books/Roulette set_horizontalNormalizedPosition 1", "show Books",
            "call Books BuyCurrent", "show Topbar");
        Assert.Contains("BookIsOverPanel (active)", output);
        Assert.Contains("BuyBook/BookCostText: \"Buy for 30\"", output);
        Assert.Contains("DiamondText: \"0\"", output);
        Assert.Same(BookController.Instance.Books[2], BookController.Instance.currentBook);
        // 0.25 = 2 / 8, since the bar shows CatsOpened / 8 (checked in the breeding reward test),
        // so the bought book starts with two cats opened.
        Assert.Equal(0.25f, Play.Get<Image>("Topbar/BookProgress").fillAmount);
        Assert.Equal("NotRead", BookButton);

        Play.Start(false);
        Assert.DoesNotContain("NewBook0", Play.Run("show NewBookPanel"));
    }

    [Fact]
    public void ChooseBookOwnedNotOwnedAndWhileTheRoomBreeds()
    {
        Play.Start();
        Play.FinishComic();
        // Owning book 2 before the screen opens lets ChooseBook(1) switch to it.
        PlayerPrefs.SetInt("Bought Book 2", 1);
        Play.Run("call MainScreen ShowBooks");
        var screen = Play.Get<BookScreen>("Books");
        var books = BookController.Instance.Books;

        // An owned book becomes current at once and its index is saved under "Current Book", with
        // no buy panel.
        screen.ChooseBook(1);
        Assert.Same(books[1], BookController.Instance.currentBook);
        Assert.Equal(1, PlayerPrefs.GetInt("Current Book"));
        Assert.False(screen.BuyBook.activeSelf);
        Assert.Contains("Cat0/Name: \"Comet\"", Play.Run("show Books/Book"));

        // An unowned book only shows the buy panel and its price, and currentBook does not change.
        screen.ChooseBook(2);
        Assert.True(screen.BuyBook.activeSelf);
        Assert.False(screen.Book.activeSelf);
        Assert.Equal("Buy for 30", screen.BookCostText.text);
        Assert.Same(books[1], BookController.Instance.currentBook);

        // A breeding in the current room keeps its book: the books show, the current one stays.
        Play.Run("call ScreenController Back", "drag Rooms/Room0/Shelf/ContainerCats/#0 Rooms/Room0/Basket",
            "drag Rooms/Room0/Shelf/ContainerCats/#0 Rooms/Room0/Basket", "call Rooms/Room0 StartBreeding", "call MainScreen ShowBooks");
        screen.ChooseBook(0);
        Assert.True(screen.Book.activeSelf);
        Assert.Same(books[1], BookController.Instance.currentBook);
        Assert.Equal(1, PlayerPrefs.GetInt("Current Book"));
    }

    [Fact]
    public void BookSavesAndLoadsAndIsReadOnceEveryOpenedCatIsLooked()
    {
        Play.Start();
        var book = BookController.Instance.Books[0];
        book.Cats[5].Opened = true;
        book.Cats[5].OpenedTimes = 2;
        book.Cats[5].ReducePercent();
        book.Cats[0].Used = true;
        // Set by hand to 3, a fresh book's two cats plus cat 5; it must reload as saved, as must
        // the reduced Percent, which reads 10.
        book.CatsOpened = 3;
        book.Save();

        Play.Start(false);
        book = BookController.Instance.Books[0];
        Assert.Equal(3, book.CatsOpened);
        Assert.True(book.Cats[5].Opened);
        Assert.Equal(2, book.Cats[5].OpenedTimes);
        Assert.Equal(10, book.Cats[5].Percent);
        Assert.True(book.Cats[0].Used);
        Assert.False(book.Cats[6].Opened);

        // A cat counts once, a locked one not at all; read when every opened cat was looked at.
        Play.FinishComic();
        Play.Run("call MainScreen ShowBooks", Cats + "0 OnPointerClick", Cats + "0 OnPointerClick", Cats + "1 OnPointerClick",
            Cats + "6 OnPointerClick");
        // Cat 0 twice and cat 1 give 2, and locked cat 6 adds nothing, so 2 of 3 opened cats
        // looked at is not yet read.
        Assert.Equal(2, book.InfoLooked);
        Assert.False(book.IsRead);
        // Cat 5, opened above, is the third, so InfoLooked reaches the 3 opened cats and the book
        // is read.
        Play.Run(Cats + "5 OnPointerClick");
        Assert.Equal(3, book.InfoLooked);
        Assert.True(book.IsRead);
        // Counts are per book: looking at the first book leaves Books[1] at 0.
        Assert.Equal(0, BookController.Instance.Books[1].InfoLooked);
    }
}
