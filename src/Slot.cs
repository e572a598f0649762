/*
 * Runs one room slot that can hold a basket. It shows the lock, the basket image and the buy
 * button according to its SlotData's bought state, and redraws when that data raises
 * OnValueChanged. While a card is dragged, entering a bought slot makes it the SlotController's
 * target; SlotController.SetCard then calls SetCard here to store the basket and pass it to the
 * matching room.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Slot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    SlotData data;
    /// <summary>
    /// Контроллер хранения слотов
    /// </summary>
    public SlotController SlotController;
    /// <summary>
    /// Какой по счету Basket(1,2,3)
    /// </summary>
    public int Number;

    bool isOpenSlotForOneBreeding = false;

    /// <summary>
    /// Игровой объект для блокировки слота
    /// </summary>
    [SerializeField]
    Image ImageLock;
    /// <summary>
    /// Игровой объект для отображения карточки
    /// </summary>
    [SerializeField]
    Image ImageBasket;
    /// <summary>
    /// Игровой объект для покупки слота
    /// </summary>
    [SerializeField]
    Button ButtonBuy;
    /// <summary>
    /// Игровой объект для подсвечивания слотов
    /// </summary>
    [SerializeField]
    GameObject Highlight;


    public bool Bought
    {
        get { return data.Bought; }
        set { data.Bought = value; }
    }

    public bool _isOpenSlotForOneBreeding
    {
        get
        {
            return isOpenSlotForOneBreeding;
        }
        set
        {
            isOpenSlotForOneBreeding = value;
        }
    }

    public BasketData CurrentBasket
    {
        get
        {
            return data.Basket;
        }
        set
        {
            data.Basket = value;
        }
    }

    /// <summary>
    /// Expects the lock image at child 0, the basket image at 1, the buy button at 2 and the
    /// highlight object at 4.
    /// </summary>
    public void Validate(SlotData data)
    {
        this.data = data;
        ImageLock = transform.GetChild(0).GetComponent<Image>();
        ImageBasket = transform.GetChild(1).GetComponent<Image>();
        ButtonBuy = transform.GetChild(2).GetComponent<Button>();
        Highlight = transform.GetChild(4).gameObject;
    }

    void OnEnable()
    {
        // The subscription follows the enabled state, so the shared asset keeps no handler from an
        // inactive slot.
        data.OnValueChanged += UpdateValues;
    }

    void OnDisable()
    {
        data.OnValueChanged -= UpdateValues;
    }
    
    void Start ()
    {
        UpdateValues();
    }

    void UpdateValues()
    {
        ImageLock.gameObject.SetActive(!data.Bought);
        ImageBasket.gameObject.SetActive(data.Bought);
        ButtonBuy.gameObject.SetActive(!data.Bought);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Only a bought slot can become the drop target while a card is held.
        if (SlotController.HasActiveCard && Bought)
        {
            SlotController.ActiveSlot = this;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving any slot clears the target, so a card dropped outside every slot is placed
        // nowhere.
        if (SlotController.HasActiveCard)
        {
             SlotController.ActiveSlot = null;
        }
    }

    public bool TryBuy()
    {
        var res = data.TryBuy();
        return res;
    }

    /// <summary>
    /// Добавление элемента в слот
    /// </summary>
    public void SetCard(BasketData basket)
    {
        // Number is used as the index into RoomController.Instance.Rooms, so that room gets the
        // same basket. Placing a card also marks the book tutorial done if it has been started.
        CurrentBasket = basket;
        RoomController.Instance.Rooms[Number].SetBasket(basket);
        ImageBasket.sprite = basket.icon;

        if (PlayerPrefs.HasKey("Tutorial Book") && !PlayerPrefs.HasKey("Tutorial Book Done"))
            PlayerPrefs.SetInt("Tutorial Book Done", 1);
    }

    /// <summary>
    /// Подсвечивание элемента
    /// </summary>
    public void ActiveHighlight(bool enable)
    {
        if (Bought)
            Highlight.SetActive(enable);
    }

    public void OpenSlotForOneBreeding(bool activate)
    {
        // Sets the in-memory flag and the saved bought state together, and saves the choice under
        // "Slot_1_open".
        isOpenSlotForOneBreeding = activate;
        Bought = activate;
        PlayerPrefs.SetInt("Slot_1_open", (activate) ? 1 : 0);

    }

}
