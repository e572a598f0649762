using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Holds the books of cats and draws the breeding rewards. The scene's component is a
/// BookController, so BookController.Instance and CatController.Instance are the same object.
/// Every book takes its state sprites from the controller's, which the scene sets.
/// </summary>
public class CatController : MonoBehaviour
{
    private static CatController _instance;

    public static CatController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CatController>();
                if (_instance != null)
                    _instance.Initialize();
            }

            return _instance;
        }
    }

    public static readonly string[] BookNames = { "1", "2", "3" };

    public Sprite Locked, NotRead, Read, Shaman, ShamanHand, Progress;

    [HideInInspector] public List<Book> Books;
    [HideInInspector] public Book currentBook;

    private bool _loaded;

    public void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Loads the books once. "Initialized" is set only after all of them exist, so on a first
    /// run each book saves its starting state before the flag makes later runs load instead.
    /// "Current Book" holds the book's index.
    /// </summary>
    public void Initialize()
    {
        if (_loaded)
            return;
        _loaded = true;
        Books = new List<Book>();
        for (int i = 0; i < BookNames.Length; i++)
        {
            var book = Book.InitializeFromResources(BookNames[i]);
            book.Locked = Locked;
            book.NotRead = NotRead;
            book.Read = Read;
            book.Shaman = Shaman;
            book.ShamanHand = ShamanHand;
            book.Progress = Progress;
            Books.Add(book);
        }
        PlayerPrefs.SetInt("Initialized", 1);
        PlayerPrefs.SetInt("Bought Book 1", 1);

        currentBook = Books[PlayerPrefs.GetInt("Current Book", 0)];
    }

    public Cat[] AddCouple(ShelfCat left, ShelfCat right)
    {
        return Breed(left, right, false);
    }

    /// <summary>
    /// As AddCouple, but the first cat of the book not yet opened (if any) comes first.
    /// </summary>
    public Cat[] AddCoupleNewCat(ShelfCat left, ShelfCat right)
    {
        return Breed(left, right, true);
    }

    /// <summary>
    /// Each cat of the current book is drawn when Random.Range(0, 100) is under its Percent,
    /// until catRewardMaxCount are drawn; the pass repeats until catRewardMaxCount - 1 are drawn.
    /// </summary>
    private Cat[] Breed(ShelfCat left, ShelfCat right, bool newCat)
    {
        var book = currentBook;
        var reward = new List<Cat>();
        if (newCat)
        {
            var first = book.Cats.Find(c => !c.Opened);
            if (first != null)
                reward.Add(first);
        }

        while (reward.Count < GameValues.catRewardMaxCount - 1)
        {
            foreach (var cat in book.Cats)
            {
                if (reward.Count >= GameValues.catRewardMaxCount)
                    break;
                if (reward.Contains(cat))
                    continue;
                if (Random.Range(0, 100) < cat.Percent)
                    reward.Add(cat);
            }
        }

        foreach (var cat in reward)
        {
            cat.OpenedTimes++;
            if (!cat.Opened)
            {
                cat.Opened = true;
                book.CatsOpened++;
            }
            else
            {
                cat.ReducePercent();
            }
        }

        left.Cat.Used = true;
        right.Cat.Used = true;
        foreach (var b in Books)
            b.Save();

        return reward.ToArray();
    }
}
