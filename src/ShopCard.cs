/*
 * Runs one shop card for a basket, which can be bought for its price and, once bought, dragged
 * from the shop onto a room slot. A mostly vertical drag lifts the card into ActionGrid and fires
 * the take callback. A horizontal drag scrolls the shop content instead. Ending the drag puts the
 * card back in its grid position and passes the basket to the put callback. Validate fills the
 * references from the child layout, and Init must set the callbacks before any drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ShopCard : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Данные карточки(баскета)
    /// </summary>
    [SerializeField]
    BasketData data;

    public int Number;

    /// <summary>
    /// Фон карточки
    /// </summary>
    [SerializeField]
    Image _image;
    /// <summary>
    /// Иконка баскета на карточке
    /// </summary>
    [SerializeField]
    Image Icon;
    /// <summary>
    /// Название баскета на карточке
    /// </summary>
    [SerializeField]
    Text Name;
    /// <summary>
    /// Описание баскета на карточке
    /// </summary>
    [SerializeField]
    Text Description;
    /// <summary>
    /// Игровой объект выбора баскета при покупке
    /// </summary>
    [SerializeField]
    GameObject ButtonGO;
    /// <summary>
    /// Значения цены на карточке
    /// </summary>
    [SerializeField]
    Text Price;

    /// <summary>
    /// Событие взятия карточки
    /// </summary>
    Action _takeCallback;
    /// <summary>
    /// Событие добавления карточки на полку
    /// </summary>
    Action<BasketData> _putCallback;
    /// <summary>
    /// Проверка перемещения карточки
    /// </summary>
    bool _isBeingDragged;

    /// <summary>
    /// Панель хранения карточек
    /// </summary>
    [SerializeField]
    Transform _initialGrid;
    /// <summary>
    /// Позиция карточки
    /// </summary>
    [SerializeField]
    Vector2 _initialPosition;
    /// <summary>
    /// Трансформ карточки
    /// </summary>
    [SerializeField]
    RectTransform _transform;

    /// <summary>
    /// Ray from the pointer, used only to place the card while it is dragged.
    /// </summary>
    Ray _ray;
    Vector3 _rayPoint;

    public RectTransform ScrollContent;
    public Transform ActionGrid;
    /// <summary>
    /// Read from the basket data, so it reflects purchases made anywhere.
    /// </summary>
    public bool Bought
    {
        get
        {
            return data.Bought;
        }
    }

    public void Init(Action take, Action<BasketData> put)
    {
        name = "ShopCard_{0}".AsFormat(data.name);
        _takeCallback = take;
        _putCallback = put;
        UpdateValues();
    }

    public void UpdateValues()
    {
        Name.text = data.Name;
        Description.text = data.Description;
        Icon.sprite = data.icon;
        Price.text = data.price.ToString();

        // The buy button shows only while unbought, and the card background takes raycasts only
        // once bought.
        ButtonGO.SetActive(!data.Bought);

        _image.raycastTarget = data.Bought;
    }


    /// <summary>
    /// Expects the icon at child 0, the name at 1, the description at 2 and, at 3, a button holding
    /// the price Text; the current parent and anchored position are where the card returns after a
    /// drag.
    /// </summary>
    public void Validate(BasketData data)
    {
        this.data = data;
        _transform = GetComponent<RectTransform>();
        _image = GetComponent<Image>();
        Icon = _transform.GetChild(0).GetComponent<Image>();
        Name = _transform.GetChild(1).GetComponent<Text>();
        Description = _transform.GetChild(2).GetComponent<Text>();
        Price = _transform.GetChild(3).GetChild(0).GetComponent<Text>();

        ButtonGO = transform.GetChild(3).gameObject;
        _initialGrid = _transform.parent;
        _initialPosition = _transform.anchoredPosition;
        name = "ShopCard_{0}".AsFormat(data.name);
    }

    public void Buy()
    {
        // A bought card does nothing here; the view refreshes only when data.TryBuy succeeds.
        if (Bought)
        {
            return;
        }
        var tryBuy = data.TryBuy();

        if (tryBuy)
        {
            UpdateValues();
        }
    }


    public void OnBeginDrag(PointerEventData eventData)
    {            
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Drags on unbought cards are ignored.
        if(!Bought)
        {
            return;
        }
         if (_isBeingDragged)
         {                
            // Follows the pointer: the world position comes from a ray cast from the main camera
            // at distance 0, then the anchored z is set to zero so the card stays in the canvas
            // plane.
            _ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            _rayPoint = _ray.GetPoint(0f);
            transform.position = new Vector3(_rayPoint.x, _rayPoint.y, 0f);
            _transform.anchoredPosition3D += new Vector3(0, 0, -_transform.anchoredPosition3D.z);
            return;
         }
         // Until the card is lifted, each drag event is checked: if it moves more vertically than
         // sideways it picks the card up, so a delta of (2, 10) takes it; otherwise delta x
         // scrolls ScrollContent.
         if (Mathf.Abs(eventData.delta.x) < Mathf.Abs(eventData.delta.y))
         {
            // Raycasts are switched off so the slot under the pointer, not this card, gets the
            // pointer enter and exit events.
            _image.raycastTarget = false;
            _isBeingDragged = true;
            _transform.SetParent(ActionGrid, false);
            _takeCallback();
         }            
         else
         {
            ScrollContent.anchoredPosition += (Vector2.right * eventData.delta.x);
         }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if(!Bought)
        {
            return;
        }
        // Puts the card back at its saved grid position, then hands the basket to the put
        // callback, which decides where it goes.
        _image.raycastTarget = true;
        _isBeingDragged = false;
        _transform.SetParent(_initialGrid, true);
        GetComponent<RectTransform>().anchoredPosition = _initialPosition;
        _putCallback(data);
    }
}
