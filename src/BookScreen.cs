/*
 * Drives the book selection screen, where a roulette of books is scrolled and the chosen book is
 * either shown with its cats or offered for purchase in diamonds. Show wires the roulette's
 * selection callback to ChooseBook before rendering the current pick, so each later scroll re-runs
 * ChooseBook. Purchase and roulette state are read from PlayerPrefs keys, and clicking a cat opens
 * its info panel and refreshes the roulette sprites and top bar.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class BookScreen : ScreenBase
{
    public GameObject Book;
    public GameObject BuyBook;
    public Text BookCostText;
    public int[] BookCost;
    public Image ShamanImage;
    public Image ShamanHand1;
    public Image ShamanHand2;
    public Text BookName;
    public Transform CatsContainer;

    public Roulette BookRoulette;
    public Sprite Neutral;
    public PanelInfo PanelInfo;

    [SerializeField] private List<CatButton> buttons;

    [ContextMenu("ValidateButtons")]
    private void ValidateButtons()
    {
        // Editor helper that takes every direct child of CatsContainer in hierarchy order, so
        // buttons[i] lines up with child i and with cat i of a book.
        buttons = CatsContainer.Cast<Transform>().Select(t => t.GetComponent<CatButton>()).ToList();

        buttons.ForEach(b => b.Validate());
    }

    public void Start()
    {
    }

    public override void Show()
    {
        // The callback is set before the first ChooseBook call, so the roulette and this screen
        // agree on the current book from the start.
        BookRoulette.ChooseItem = item => ChooseBook(item);
        gameObject.SetActive(true);
        ChooseBook(BookRoulette.CurrentCharacter);
        CheckBookRoulete();
        base.Show();
    }

    public void CheckBookRoulete()
    {
        for (int i = 0; i < BookRoulette.Characters.Length; i++)
        {
            // The key number is the roulette index plus one, so index 0 reads "Bought Book 1".
            // Each book shows one of three sprites: locked when unbought, read, or not read.
            if (PlayerPrefs.GetInt("Bought Book " + (i + 1), 0) == 0)
                BookRoulette.Characters[i].GetComponent<Image>().sprite = BookController.Instance.Books[i].Locked;
            else if (BookController.Instance.Books[i].IsRead)
                BookRoulette.Characters[i].GetComponent<Image>().sprite = BookController.Instance.Books[i].Read;
            else
                BookRoulette.Characters[i].GetComponent<Image>().sprite = BookController.Instance.Books[i].NotRead;
        }
    }

    public void BuyCurrent()
    {
        // BookCost is indexed by roulette position, the same index used for Books below.
        GameValues.Diamonds -= BookCost[BookRoulette.CurrentCharacter];

        BookController.Instance.currentBook = BookController.Instance.Books[BookRoulette.CurrentCharacter];

        string bookName = BookController.Instance.Books[BookRoulette.CurrentCharacter]._bookName;
        // The purchase flag is stored under the book's name, which is the key ChooseBook checks.
        PlayerPrefs.SetInt("Bought Book " + bookName, 1);
        Amplitude.Instance.logEvent("button_books", new Dictionary<string, object> { { "book_opened ", bookName } });
        // Navigates back first, then asks the main screen to show the new book.
        ScreenControllerCat.Instance.Back();
        OpenBook(BookRoulette.CurrentCharacter);
    }

    public void OpenBook(int book)
    {
        ScreenControllerCat.Instance.mainScreen.ShowNewBook();
    }

    public void ChooseBook(int book)
    {
        Book currentBook = BookController.Instance.Books[book];
        // Choosing book index 1 while the "Tutorial Book" key exists marks that tutorial step as
        // done.
        if (book == 1 && PlayerPrefs.HasKey("Tutorial Book"))
            PlayerPrefs.SetInt("Tutorial Book Done", 1);

        if (PlayerPrefs.HasKey("Bought Book " + currentBook._bookName))
        {
            // While the current room breeds, the book is displayed but not made current or saved as
            // "Current Book".
            if (PlayerPrefs.GetInt(RoomController.Instance.CurrentRoom.RoomName + " Breeding", 0) == 0)
            {
                CatController.Instance.currentBook = currentBook;
                RoomController.Instance.CurrentRoom.LocalShelf.SetPosition(Vector2.zero);
                PlayerPrefs.SetInt("Current Book", book);
            }
            Book.SetActive(true);
            BuyBook.SetActive(false);
        }
        else
        {
            Book.SetActive(false);
            BuyBook.SetActive(true);
            BookCostText.text = Localizator.localized("buy_for").AsFormat(BookCost[book]);
            ShamanImage.sprite = currentBook.Shaman;
            ShamanHand1.sprite = currentBook.ShamanHand;
            ShamanHand2.sprite = currentBook.ShamanHand;
            BookName.text = currentBook.Name;
            return;
        }
        int count = CatsContainer.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            // Buttons past the book's cat count are hidden. With 6 child buttons and 4 cats,
            // buttons 0 to 3 are filled and buttons 4 and 5 are turned off.
            bool active = i < currentBook.Cats.Count;

            buttons[i].gameObject.SetActive(active);

            if (!active) continue;

            Cat cat = currentBook.Cats[i];
            // The lambda captures the loop-local cat, so each button reports its own cat and not
            // the last one.
            buttons[i].Init(cat, () => OnClickOnCat(cat, currentBook));
        }
    }

    private void OnClickOnCat(Cat cat, Book currentBook)
    {
        // InfoLooked grows only when a new cat is opened, which feeds the top bar's book state
        // refreshed below.
        if (cat.IsNew)
            currentBook.InfoLooked++;

        cat.SetInfo(PanelInfo);

        ScreenControllerCat.Instance.topBar.UpdateBookState();

        CheckBookRoulete();
    }
}
