/*
 * Defines the persistent shop and collection records: baskets bought with diamonds, and books
 * holding numbered cats. None of these types keeps its own save file; each reads and writes its
 * state through PlayerPrefs under keys built from localization tags or the book name, so renaming
 * a tag or book moves the saved data. A Book is built from a resource asset and then either loads
 * saved cat state or seeds a first-run state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

[CreateAssetMenu(fileName = "BasketData", menuName = "RE-Cats-Alchemy/BasketData")]
public class BasketData : ScriptableObject
{
    [SerializeField]
    string nameTag;
    /// <summary>
    /// Each read looks the text up again through Localizator, so it follows the current language.
    /// </summary>
    public string Name => Localizator.localized(nameTag);

    [SerializeField]
    string descTag;
    public string Description => Localizator.localized(descTag);

    public int price;
    public Sprite icon;
    public Sprite front;
    public BasketBoosters Boost;

    /// <summary>
    /// The key is built from the English text so that switching the game language does not lose the
    /// purchase.
    /// </summary>
    private string BoughtKey => "Bought " + Localizator.localized(nameTag, SystemLanguage.English);

    bool bought = false;
    public bool Bought
    {
        // Free baskets are written as bought on every read, so price 0 always returns true.
        get
        {
            if (price == 0)
            {
                PlayerPrefs.SetInt(BoughtKey, 1);
            }

            // An absent key returns -1, so only a stored 1 counts as bought.
            bought = PlayerPrefs.GetInt(BoughtKey, -1) >= 0;
            return bought;
        }
        set
        {
            // The comparison uses the cached field, which is refreshed only by the getter.
            if (bought != value)
            {
                bought = value;
                PlayerPrefs.SetInt(BoughtKey, value ? 1 : -1);
                OnValueChanged?.Invoke();
            }
        }
    }

    public Action OnValueChanged;

    /// <summary>
    /// Tags are derived from the asset name, so an asset named "Wood" gets "Wood_name" and
    /// "Wood_desc".
    /// </summary>
    public void InitOnCreate(int price, Sprite icon, Sprite front, BasketBoosters boost)
    {
        nameTag = $"{name}_name";
        descTag = $"{name}_desc";
        this.price = price;
        this.icon = icon;
        this.front = front;
        Boost = boost;
    }

    public bool TryBuy()
    {
        // The purchase is marked and logged to analytics only when the diamond payment succeeds.
        var canBuy = GameValues.TryBuyFromDiamonds(price);
        if (canBuy)
        {
            Bought = true;
            Amplitude.Instance.logEvent("Buy_basket", new Dictionary<string, object>
            {
                ["basket"] = Name
            });
        }
        return canBuy;
    }
}

[Serializable]
public class Book
{
    public List<Cat> Cats = new List<Cat>();
    public Sprite Locked, NotRead, Read, Shaman, ShamanHand, Progress;
    public int LuckPercent;
    public int CatsOpened = 2;
    public string _bookName;

    public int InfoLooked
    {
        get => PlayerPrefs.GetInt("Book " + _bookName + " Looked Info");
        set => PlayerPrefs.SetInt("Book " + _bookName + " Looked Info", value);
    }

    /// <summary>
    /// With the default two opened cats, the book counts as read once InfoLooked reaches 2.
    /// </summary>
    public bool IsRead => InfoLooked == CatsOpened;

    public string Name => Localizator.localized("book_{0}_name".AsFormat(_bookName));

    #region Initializing&Saving

    /// <summary>
    /// The book name must be numeric; "1" gives book index 0, and a non-numeric name makes
    /// Convert.ToInt16 throw.
    /// </summary>
    public static Book InitializeFromResources(string bookName)
    {
        Book newBook = new Book();
        newBook._bookName = bookName;
        var serialized = Resources.Load<SerializedBook>("Cats/" + bookName);
        int bookIndex = Convert.ToInt16(bookName) - 1;
        for (int j = 0; j < serialized.Textures.Length; j++)
        {
            newBook.Cats.Add(new Cat(j, 25, serialized.Textures[j]){Book = bookIndex});
        }

        // Saved data is loaded once the global "Initialized" key exists; otherwise the first two
        // cats are opened at 50 percent, which needs at least two textures.
        if (PlayerPrefs.HasKey("Initialized"))
        {
            newBook.Load();
            return newBook;
        }
        newBook.Cats[0].Opened = true;
        newBook.Cats[1].Opened = true;
        newBook.Cats[0].Percent = 50;
        newBook.Cats[1].Percent = 50;
        newBook.Cats[0].OpenedTimes = 1;
        newBook.Cats[1].OpenedTimes = 1;
        newBook.Save();

        return newBook;
    }

    public void Save()
    {
        string name = _bookName;
        PlayerPrefs.SetInt("Book " + name + " Opened", CatsOpened);
        for (int i = 0; i < Cats.Count; i++)
        {
            PlayerPrefs.SetInt("Book " + name + i, Cats[i].Opened ? 1 : 0);
            PlayerPrefs.SetInt("Book Percent " + name + i, Cats[i].Percent);
            PlayerPrefs.SetInt("Book OpenedTimes " + name + i, Cats[i].OpenedTimes);
            PlayerPrefs.SetInt("Book Used " + name + i, Cats[i].Used ? 1 : 0);
        }
    }

    public void Load()
    {
        string name = _bookName;
        CatsOpened = PlayerPrefs.GetInt("Book " + name + " Opened");
        for (int i = 0; i < Cats.Count; i++)
        {
            Cats[i].Percent = PlayerPrefs.GetInt("Book Percent " + name + i);
            Cats[i].OpenedTimes = PlayerPrefs.GetInt("Book OpenedTimes " + name + i);
            // Opened and Used are only ever set to true here, never cleared.
            if (PlayerPrefs.GetInt("Book " + name + i) == 1)
                Cats[i].Opened = true;
            if (PlayerPrefs.GetInt("Book Used " + name + i) == 1)
                Cats[i].Used = true;
        }
    }

    #endregion
}

[Serializable]
public class Cat
{
    [NonSerialized]
    public int _number;

    [NonSerialized]
    private Sprite image;

    [NonSerialized]
    public Texture2D Texture;

    public bool Opened;
    public int OpenedTimes;
    public int Percent = 25;
    public int Book;

    public bool _IsNew, Used;

    [NonSerialized]
    public GameObject NewBadge;

    #region .ctor

    public Cat(Cat cat)
    {
        this._number = cat._number;
        this.Percent = cat.Percent;
        this.image = cat.image;
        this.Opened = cat.Opened;
        this.OpenedTimes = cat.OpenedTimes;
        this.Book = cat.Book;
        PlayerPrefs.SetInt(SaveKey + " new", cat.IsNew ? 0 : 1);
        this._IsNew = this.IsNew;
        this.Texture = cat.Texture;
    }

    public Cat(int number, int percent, Texture2D texture)
    {
        _number = number;
        Percent = percent;
        // The sprite covers the whole texture with its pivot at the bottom-left corner.
        image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        this.Texture = texture;
    }

    #endregion

    /// <summary>
    /// A missing key reads as 0, so a cat stays new until SetInfo stores 1.
    /// </summary>
    public bool IsNew => PlayerPrefs.GetInt(SaveKey + " new", 0) == 0;

    public Sprite Image => image;

    /// <summary>
    /// Tags are one-based, so Book 0 with _number 2 gives "cat_1_3".
    /// </summary>
    private string NameLocTag => "cat_{0}_{1}".AsFormat(Book + 1, _number + 1);

    public string Name => Localizator.localized(NameLocTag);

    public string Description => Localizator.localized("cat_history_{0}_{1}".AsFormat(Book + 1, _number + 1));

    string SaveKey => Localizator.GetValuesForKey(NameLocTag)[0];

    /// <summary>
    /// A chance of 25 drops to 10, and any other value, such as 10 or 50, drops to 5.
    /// </summary>
    public void ReducePercent()
    {
        if (Percent == 25)
            Percent = 10;
        else
            Percent = 5;
    }

    public void SetInfo(PanelInfo panelInfo)
    {
        panelInfo.Init(image, Name, Description);

        // Viewing the cat marks it as no longer new, then the top bar is refreshed to reflect the
        // change.
        PlayerPrefs.SetInt(SaveKey + " new", 1);
        ScreenControllerCat.Instance.topBar.UpdateBookState();
    }
}
