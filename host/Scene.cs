// The host's scene: builds the objects of the game's one scene as Unity would load them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreMechanincs.Boosters;
using Dordevel.UI;
using MiniGames.Connect;
using Screens;
using Screens.Game;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Scene
{
    /// <summary>
    /// Frame length in seconds. Both Frames and the host's real-time loop step the engine by it.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    // The scene's one object of a game type, which fields of that type point at.
    static readonly Dictionary<Type, Component> _shared = new Dictionary<Type, Component>();
    /// <summary>
    /// Every game component that Add makes, in order. FillAll walks this list while Make appends
    /// more to it.
    /// </summary>
    static readonly List<Component> _made = new List<Component>();
    // Fields that the scene leaves empty: the scripts set them while the game runs.
    static readonly string[] _leftEmpty = { "LastPlate", "ActiveSlot", "CurrentRoom", "booster" };
    // Parts that the scene keeps hidden until the scripts show them.
    static readonly string[] _startInactive = { "ButtonStart", "GR_ImageDark", "GR_ImageLight", "GR_Button", "GR_MagicLights",
        "GR_MagicBasket", "GR_Particles", "flyingEssence", "BoosterRegion", "ImportantShop", "ImportantBook", "BackButton",
        "DarkOverlay", "CloudReward", "MinigameTutorial", "CloseMiniGameButton", "CloseButton", "ConnectGameTip", "Shine",
        "MoneyText", "reasonWindow", "Essense1", "Essense2", "NotInternetPopup", "VAButton", "notEnoughCrystal" };

    /// <summary>
    /// Everything is built by hand first; then FillAll gives the remaining serialized fields their
    /// objects. All of it runs between Engine.BeginLoad and Engine.EndLoad.
    /// </summary>
    public static void Build()
    {
        // Clearing the engine and both lists lets Build run again from nothing. Stale entries in
        // _shared would hand old objects to the new scene's fields.
        Engine.Reset();
        _shared.Clear();
        _made.Clear();
        Engine.BeginLoad();
        // The GameData asset's lists, as its editor helper fills them from Resources.
        GameData.instance.Init();

        // With orthographicSize 5, ten world units span the screen's height, which
        // Commands.ToScreen relies on.
        var camera = Add<Camera>("Main Camera");
        camera.orthographicSize = 5;
        camera.transform.position = new Vector3(0, 0, -10);

        // An inactive root for the objects that fields such as CatPrefab and the reward screen's
        // panel prefabs point at.
        var prefabs = Go("Prefabs", null, false).transform;
        var shelfCat = Add<ShelfCat>("ShelfCat", prefabs);
        Go("New", shelfCat.transform);
        var newCatCard = Add<RewardPanelNewCat>("RewardPanelNewCat", prefabs);
        var oldCatCard = Add<RewardPanelOldCat>("RewardPanelOldCat", prefabs);

        var topbar = Add<Topbar>("Topbar");
        ((RectTransform)topbar.transform).sizeDelta = new Vector2(1280, 200);
        var controller = Add<ScreenControllerCat>("ScreenController");
        Add<BookController>("BookController");
        var breeding = Add<BreedingController>("BreedingController");
        breeding.NotificationIcon = Blank("NotificationIcon").texture;
        Add<UAWrap>("UAWrap");
        Add<SoundPlayer>("Sound");
        Add<MusicPlayer>("Music");
        Add<Finger>("Finger");
        Add<ProbabiltyPanel>("ProbabilityPanel");

        // The rooms, each with its shelf, pads, basket, shaman and timer.
        var roomController = Add<RoomController>("RoomController");
        var rooms = Go("Rooms").transform;
        // The room arrays are filled in room order, and only room 1 is marked VARoom.
        roomController.Rooms = new Room[3];
        roomController.FrontDecalSprites = new[] { Blank("Decal0"), Blank("Decal1"), Blank("Decal2") };
        roomController.FrontDecal = Add<Image>("FrontDecal", rooms);
        roomController.FrontDecal.gameObject.AddComponent<Animator>();
        for (int i = 0; i < 3; i++)
        {
            var room = Add<Room>("Room" + i, rooms);
            room.RoomName = "Room " + i;
            room.VARoom = i == 1;
            room.LocalShelf = Add<ShelfController>("Shelf", room.transform);
            // The ScrollRect's change event is wired to the shelf's listener.
            room.LocalShelf.gameObject.AddComponent<ScrollRect>().onValueChanged.AddListener(room.LocalShelf.ScrollChangeListener);
            room.LocalShelf.CatPrefab = shelfCat.gameObject;
            // The shelf's containers start at its left edge; the scroll moves them from there.
            room.LocalShelf.ContainerCats = (RectTransform)Go("ContainerCats", room.LocalShelf.transform).transform;
            room.LocalShelf.ContainerDecals = (RectTransform)Go("ContainerDecals", room.LocalShelf.transform).transform;
            room.LocalShelf.ContainerCats.anchoredPosition = room.LocalShelf.ContainerDecals.anchoredPosition = new Vector2(-590, 0);
            // The shaman and the timer start inactive, for the scripts to show.
            room.Shaman = Add<Image>("Shaman", room.transform, false);
            room.Shaman.gameObject.AddComponent<ShamanController>();
            room.ShamanArmLeft = Add<Image>("ShamanArmLeft", room.Shaman.transform);
            room.ShamanArmRight = Add<Image>("ShamanArmRight", room.Shaman.transform);
            room.TimerObject = Add<SpeedUpController>("Timer", room.transform, false);
            Add<Text>("Time", room.TimerObject.transform);
            Add<Text>("Minus", room.TimerObject.transform);
            roomController.Rooms[i] = room;
        }

        // The shop: basket cards, room slots, boosters and in-app items.
        var shop = Add<ShopScreen>("Shop", null, false);
        shop.BasketPage = Go("BasketPage", shop.transform);
        var slots = Add<SlotController>("Slots", shop.BasketPage.transform);
        shop.SlotsGrid = roomController.slotController = slots;
        slots.Slots = new List<Slot>();
        for (int i = 0; i < 3; i++)
        {
            var slot = Add<Slot>("Slot" + i, slots.transform);
            Add<Image>("Lock", slot.transform);
            Add<Image>("Basket", slot.transform);
            Add<Button>("Buy", slot.transform);
            // The price comes from the slot data, so GameData.instance.slots needs at least three
            // entries.
            Add<Text>("Price", slot.transform).text = GameData.instance.slots[i].Price.ToString();
            Go("Highlight", slot.transform, false);
            slot.Number = i;
            slot.SlotController = slots;
            // Validate runs after Number and SlotController are set.
            slot.Validate(GameData.instance.slots[i]);
            slots.Slots.Add(slot);
        }
        var cards = Add<ShopCardsController>("Cards", shop.BasketPage.transform);
        cards.Slots = slots;
        cards.Cards = new List<ShopCard>();
        var scroll = Go("Scroll", cards.transform).transform;
        var grid = Go("Grid", scroll).transform;
        // One card is made per basket in GameData, in the same order.
        foreach (var basket in GameData.instance.baskets)
        {
            var card = Add<ShopCard>("ShopCard", grid);
            Add<Image>("Icon", card.transform);
            Add<Text>("Name", card.transform);
            Add<Text>("Description", card.transform);
            Add<Text>("Price", Add<Button>("Buy", card.transform).transform);
            card.ScrollContent = (RectTransform)scroll;
            card.ActionGrid = shop.transform;
            cards.Cards.Add(card);
        }
        // ValidateCards is called only after every card exists.
        Call(cards, "ValidateCards");
        // The rooms panel sits on the main screen: the top bar shows and hides it.
        var roomsHolder = Go("RoomsPanel").transform;
        var roomsPanel = Add<RoomsPanel>("Buttons", roomsHolder);
        for (int i = 0; i < 3; i++)
        {
            var button = Add<PanelSlotRoom>("Room" + i, roomsPanel.transform);
            Add<Image>("Basket", button.transform);
            Add<Text>("State", button.transform);
            Go("Selection", button.transform, false);
            Go("Lock", button.transform);
        }
        // Validate runs once all three room buttons are children of the panel.
        roomsPanel.Validate();
        shop.RoomsBasketsPanel = roomsPanel;

        var boosters = Add<BoostersControllerCat>("Boosters", shop.transform, false);
        shop.BoosterPage = boosters;
        // Prices run parallel to ShopItems: index i is shown on the Price text of Booster i.
        boosters.Price = new[] { 5, 5, 5, 12, 12, 12 };
        boosters.ShopItems = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            var item = Add<Button>("Booster" + i, boosters.transform).gameObject;
            Add<Image>("Icon", item.transform).sprite = Blank("Booster" + i);
            Add<Text>("Price", item.transform).text = boosters.Price[i].ToString();
            Add<Button>("Buy", item.transform);
            boosters.ShopItems[i] = item;
        }
        Add<ActivateBoosterPanel>("ActivateBoosterPanel", boosters.transform, false);

        var inapp = Add<InappScreen>("InApp", null, false);
        shop.InAppPage = inapp;
        var items = new List<IAPItem>();
        foreach (var data in GameData.instance.IAPItemsData)
        {
            var item = Add<IAPItem>("IAPItem", inapp.transform);
            Add<Text>("Price", Add<Button>("Buy", item.transform).transform);
            // Validate comes first, because ID is read after it. The no-ads item is kept out of
            // Items.
            item.Validate(data);
            if (item.ID == InappScreen.IDNonConsumable_NoAds)
                inapp.NoAds = item;
            else
                items.Add(item);
        }
        Set(inapp, "Items", items);

        // The book screen: the roulette of books and the cat buttons.
        var books = Add<BookScreen>("Books", null, false);
        // Book costs by index; the first book costs 0.
        books.BookCost = new[] { 0, 15, 30 };
        books.Book = Go("Book", books.transform);
        books.CatsContainer = Go("Cats", books.Book.transform).transform;
        books.BuyBook = Go("BuyBook", books.transform);
        books.ShamanImage = Add<Image>("ShamanImage", books.BuyBook.transform);
        books.ShamanHand1 = Add<Image>("ShamanHand1", books.BuyBook.transform);
        books.ShamanHand2 = Add<Image>("ShamanHand2", books.BuyBook.transform);
        books.BookCostText = Add<Text>("BookCostText", books.BuyBook.transform);
        books.BookName = Add<Text>("BookName", books.BuyBook.transform);
        // Eight cat buttons, each with its own Button, made before ValidateButtons runs.
        for (int i = 0; i < 8; i++)
        {
            var button = Add<CatButton>("Cat" + i, books.CatsContainer);
            button.gameObject.AddComponent<Button>();
            Add<Text>("Name", button.transform);
            Add<Image>("New", button.transform).sprite = Blank("New");
        }
        Call(books, "ValidateButtons");
        var roulette = Add<Roulette>("Roulette", books.transform);
        var rouletteScroll = roulette.gameObject.AddComponent<ScrollRect>();
        rouletteScroll.onValueChanged.AddListener(roulette.ScrollChangeListener);
        rouletteScroll.content = (RectTransform)Go("Content", Go("Viewport", roulette.transform).transform).transform;
        roulette.Characters = Enumerable.Range(1, 3).Select(i => Add<Image>("Book" + i, rouletteScroll.content).gameObject).ToArray();
        books.BookRoulette = roulette;

        // The intro comic, whose last page is room 0.
        var comicScreen = Add<ComicScreen>("ComicScreen");
        var comic = Add<Comic>("Comic", comicScreen.transform);
        comic.gameObject.AddComponent<ScrollRect>().onValueChanged.AddListener(comic.ScrollChangeListener);
        var viewport = (RectTransform)Go("Viewport", comic.transform).transform;
        viewport.sizeDelta = new Vector2(1280, 720);
        Add<Image>("Page", Go("Content", viewport).transform).gameObject.SetActive(false);
        comic.FrontDecals = roomController.FrontDecal.transform;
        // Pages names its sprites by adding an index: StartEn0 to StartEn2.
        comicScreen.StartComic_En = Pages("StartEn", 3);
        comicScreen.StartComic_Ru = Pages("StartRu", 3);
        comicScreen.ProgressComic_En = Pages("ProgressEn", 2);
        comicScreen.ProgressComic_Ru = Pages("ProgressRu", 2);
        comicScreen.BookOpenedComic_En = Pages("BookEn", 2);
        comicScreen.BookOpenedComic_Ru = Pages("BookRu", 2);

        // The mini-games: the choice of cards, the memory cards and the connect board.
        var choice = Add<MiniGamesChoiceScreen>("ChoiceScreen", null, false);
        choice.CardsParent = (RectTransform)Go("Cards", choice.transform).transform;
        choice.Cards = Enumerable.Range(0, 4).Select(i => (RectTransform)Add<Image>("Card" + i, choice.CardsParent).transform).ToArray();
        choice.VACard = Add<VideoAdsCard>("VideoCard", choice.CardsParent);
        choice.VACard.gameObject.AddComponent<Button>();
        choice.room = roomController.Rooms[0];

        var memory = Add<CardController>("MemoryGame", null, false);
        memory.CardFaces = Pages("Face", 12);
        for (int i = 0; i < 12; i++)
        {
            var card = Add<Card>("Card" + i, memory.transform);
            card.gameObject.AddComponent<SpriteRenderer>();
            // A 4×3 grid. x = i % 4 × 1.5 − 2.25 gives −2.25, −0.75, 0.75 and 2.25, and integer i
            // / 4 gives rows at y 2, 0 and −2. Card 5 sits at (−0.75, 0).
            card.transform.localPosition = new Vector3(i % 4 * 1.5f - 2.25f, 2 - i / 4 * 2f, 0);
        }

        var connect = Add<MapController>("ConnectGame", null, false);
        // Colors and the four Trails lists follow the same order: yellow, green, red, blue.
        connect.Colors = new[] { Color.yellow, Color.green, Color.red, Color.blue };
        connect.TrailsYellow = Pages("Yellow", 5).ToList();
        connect.TrailsGreen = Pages("Green", 5).ToList();
        connect.TrailsRed = Pages("Red", 5).ToList();
        connect.TrailsBlue = Pages("Blue", 5).ToList();
        connect.LineFragments = new[] { Blank("Line"), Blank("Turn") };
        for (int i = 0; i < 35; i++)
        {
            var plate = Add<Plate>("Plate" + i, connect.transform);
            plate.gameObject.AddComponent<SpriteRenderer>();
            Add<SpriteRenderer>("Path", plate.transform);
            // A 5×7 board one unit apart. x = i % 5 − 2 runs from −2 to 2, and y = 3 − i / 5 runs
            // from 3 down to −3. Plate 12 sits at (0, 1).
            plate.transform.localPosition = new Vector3(i % 5 - 2, 3 - i / 5, 0);
        }

        // The reward screen: its own two children, then the cards it makes.
        var reward = Add<RewardScreen>("RewardScreen", null, false);
        // The two reward cards made under Prefabs serve as the panel prefabs.
        reward.NewCatPanelPrefab = newCatCard;
        reward.OldCatPanelPrefab = oldCatCard;
        reward.RewardNumber = Add<Text>("RewardNumber", reward.transform);
        reward.FinalRewardPanel = Add<Panel>("FinalRewardPanel", reward.transform, false);
        reward.FinalRewardCats = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            var cat = Add<Image>("Cat" + i, reward.FinalRewardPanel.transform);
            Add<Image>("Tint", cat.transform);
            Add<Image>("Light", cat.transform);
            Add<Image>("Light2", cat.transform);
            Add<ParticleSystem>("Particles", cat.transform);
            Add<Image>("Essence", cat.transform);
            Add<Text>("Count", cat.transform);
            reward.FinalRewardCats[i] = cat;
        }
        reward.FinalRewardEssenseCount = Add<Text>("EssenceCount", reward.FinalRewardPanel.transform);
        reward.FinalRewardDiamondText = Add<Text>("DiamondCount", reward.FinalRewardPanel.transform);
        reward.ButtonFinish = Go("ButtonFinish", reward.FinalRewardPanel.transform);

        // The other screens and panels.
        controller.mainScreen = Add<MainScreen>("MainScreen");
        // The main screen is also set as the current one.
        controller.currentScreen = controller.mainScreen;
        controller.bubbleGameScreen = Add<BubbleUI>("BubbleGame", null, false);
        var newBook = Add<NewBookPanel>("NewBookPanel");
        newBook.transform.position = new Vector3(-10, 0, 0);
        newBook.BookSprite = Pages("NewBook", 3);
        var settings = Add<SettingsScreen>("Settings", null, false);
        settings.SoundTab = Add<LocalTab>("SoundTab", settings.transform);
        // The no-ads popup is a screen of its own: the settings screen hides itself as it opens it.
        Set(settings, "NoAdsPopup", Go("NoAdsPopup", null, false));
        var daily = Add<DailyScreen>("DailyScreen", null, false);
        var boxes = Go("Boxes", daily.transform).transform;
        daily.BoxBasic = Add<Image>("BoxBasic", boxes);
        daily.BoxPremium = Add<Image>("BoxPremium", boxes);
        var rate = Add<RateUs>("RateUs", null, false);
        rate.starsGroup = Go("Stars", rate.transform).transform;
        for (int i = 0; i < 5; i++)
            Add<Image>("Star" + i, rate.starsGroup);
        foreach (var name in new[] { "SorryScreen", "BookIsOverPanel", "RewardInfoWindow", "UnlockRoomPopUp", "NotEnoughPanel", "PanelInfo" })
            Add(typeof(Room).Assembly.GetType(name), name, null, false);
        controller.chest = Go("Chest", null, false);
        controller.NoNet = Go("NoNet", null, false);
        Add<CriticalUI>("CriticalUI").gameObject.AddComponent<Animator>();
        Add<testHref>("Link", null).gameObject.AddComponent<TextPic>();

        // The popups of the match-3 game, and its boosters.
        var popups = Add<ScreenController>("Popups");
        var popupList = new AbstractPopup[] { Add<LevelPopup>("LevelPopup", popups.transform, false),
            Add<AddHeartsPopup>("AddHeartsPopup", popups.transform, false), Add<AddBoosterPopup>("AddBoosterPopup", popups.transform, false) };
        // The popup array field is found by type, not by name: the first public field that can
        // hold an AbstractPopup[].
        Set(popups, popups.GetType().GetFields().First(f => f.FieldType.IsAssignableFrom(popupList.GetType())).Name, popupList);
        var boosterRoot = Go("Match3Boosters").transform;
        foreach (var name in new[] { "booster_hammer", "booster_bomb", "booster_shuffle" })
        {
            var booster = Add<Booster>(name, boosterRoot);
            // boosterName is set through Set, which also reaches non-public fields. Each booster
            // and its blank sprite share that name.
            Set(booster, "boosterName", name);
            booster.price = 6;
            booster.BoosterImage = Blank(name);
        }
        Add<BoosterInfoPanel>("BoosterInfoPanel", null, false);

        // FillAll runs last, so the fields set above are kept and _shared already holds every
        // hand-made object.
        FillAll();
        Engine.EndLoad();
    }

    /// <summary>
    /// Runs frames for the given seconds of game time, as fast as they go (the tests' clock).
    /// </summary>
    public static void Frames(float seconds)
    {
        // Game time is rounded to whole frames, at least one. 0.1 s is 3 frames; 0.01 s rounds to
        // 0 and still runs 1.
        for (int i = 0; i < Mathf.Max(1, (int)Math.Round(seconds / FrameTime)); i++)
            Engine.Step(FrameTime);
    }

    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Every object gets a RectTransform. SetParent with false keeps local values, and
        // SetActive comes last.
        go.AddComponent<RectTransform>();
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return (T)Add(typeof(T), name, parent, active);
    }

    static Component Add(Type type, string name, Transform parent, bool active)
    {
        var go = Go(name, parent, active);
        // Game types and Buttons get an Image before their own component.
        bool game = type.Assembly != typeof(GameObject).Assembly;
        if (game || type == typeof(Button))
            go.AddComponent<Image>();
        var component = go.AddComponent(type);
        if (game)
        {
            _made.Add(component);
            // The component claims its type and each base type up to MonoBehaviour, stopping at
            // the first type already claimed. If B derives from A and an A was added earlier, a
            // later B claims only B, and fields of type A keep the earlier A.
            for (var t = type; t != typeof(MonoBehaviour) && !_shared.ContainsKey(t); t = t.BaseType)
                _shared[t] = component;
        }
        return component;
    }

    static Sprite Blank(string name)
    {
        // Texture and sprite both carry the name, which Commands.Show prints.
        var texture = new Texture2D(64, 64) { name = name };
        var sprite = Sprite.Create(texture, new Rect(0, 0, 64, 64), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Pages(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Blank(name + i)).ToArray();
    }

    /// <summary>
    /// Sets every serialized field that the scene left empty: the scene's object of that type, or
    /// a new child named after the field, as the scene file of the game would hold them.
    /// </summary>
    static void FillAll()
    {
        // An index loop, not foreach, because Make adds components to _made during the walk. Those
        // new components get filled in turn, so the fields of newly made children are filled too.
        for (int i = 0; i < _made.Count; i++)
        {
            var component = _made[i];
            // DeclaredOnly, together with the walk up the base types, visits each field once.
            // Stopping at MonoBehaviour leaves Unity's own fields alone.
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    // A field qualifies if it is public or has [SerializeField], and has neither
                    // [HideInInspector] nor [NonSerialized]. A field already holding a Unity
                    // object is kept. One holding anything else, such as a list or a number, reads
                    // as null here and goes to Make, which returns null for it.
                    if (!serialized || _leftEmpty.Contains(field.Name) || field.IsDefined(typeof(HideInInspector)) || field.IsDefined(typeof(NonSerializedAttribute)) || field.GetValue(component) as UnityEngine.Object != null)
                        continue;
                    var value = Make(field.FieldType, field.Name, component);
                    if (value != null)
                        field.SetValue(component, value);
                }
            }
        }
    }

    static object Make(Type type, string name, Component owner)
    {
        if (type == typeof(Sprite))
            return Blank(name);
        if (type == typeof(Texture2D))
            return Blank(name).texture;
        if (type == typeof(AudioClip))
            return new AudioClip { name = name };
        // A name in _startInactive starts inactive, except MoneyText, which is active on every
        // owner but a DailyScreen.
        bool active = !_startInactive.Contains(name) || name == "MoneyText" && !(owner is DailyScreen);
        if (type == typeof(GameObject))
            return Go(name, owner.transform, active).AddComponent<Image>().gameObject;
        if (type == typeof(Transform) || type == typeof(RectTransform))
            return Go(name, owner.transform, active).transform;
        // Anything that is not a concrete component, such as a list, string, number or abstract
        // type, is left as it is.
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            return null;
        // Game types reuse the scene's one object of that type; Unity types such as Text or Button
        // always get a new child. With no shared object yet, Add makes one and registers it for
        // later fields.
        if (_shared.TryGetValue(type, out var shared) && type.Assembly != typeof(GameObject).Assembly)
            return shared;
        return Add(type, name, owner.transform, active);
    }

    static void Call(object target, string method, params object[] args)
    {
        // Call and Set reach members that may be non-public.
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
