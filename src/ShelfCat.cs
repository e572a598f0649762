using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A cat on the shelf (the shelf's cat prefab). It can be dragged onto the current room's basket,
/// where it takes the first free pad; dropped elsewhere it goes back to its place. A cat on a pad
/// stays there.
/// </summary>
public class ShelfCat : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Cat Cat;

    /// <summary>
    /// The cat's index in its book.
    /// </summary>
    public int Code => Cat._number;

    private bool _onPad;
    private bool _dragging;
    private Transform _shelfParent;
    private Vector3 _shelfPosition;
    private int _siblingIndex;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_onPad)
            return;
        _dragging = true;
        _shelfParent = transform.parent;
        _shelfPosition = transform.localPosition;
        _siblingIndex = transform.GetSiblingIndex();
        SetRaycastTarget(false);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_dragging)
            return;
        var point = Camera.main.ScreenToWorldPoint(eventData.position);
        transform.position = new Vector3(point.x, point.y, 0f);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_dragging)
            return;
        _dragging = false;
        SetRaycastTarget(true);

        var room = RoomController.Instance.CurrentRoom;
        if (IsOnBasket(eventData.pointerEnter, room))
        {
            if (room.LeftPadFree)
            {
                PutOnPad(room, room.SelectPadLeft, 0);
                room.LeftPadFree = false;
                OnPlaced(room);
                return;
            }
            if (room.RightPadFree)
            {
                PutOnPad(room, room.SelectPadRight, 1);
                room.RightPadFree = false;
                OnPlaced(room);
                return;
            }
        }

        // Back to its place on the shelf.
        transform.SetParent(_shelfParent, false);
        transform.SetSiblingIndex(_siblingIndex);
        transform.localPosition = _shelfPosition;
    }

    /// <summary>
    /// After a breeding the cat leaves its pad.
    /// </summary>
    public void ResetInner()
    {
        _onPad = false;
        Destroy(gameObject);
    }

    private static bool IsOnBasket(GameObject target, Room room)
    {
        if (target == null || room.Basket == null)
            return false;
        for (var t = target.transform; t != null; t = t.parent)
        {
            if (t == room.Basket.transform)
                return true;
        }
        return false;
    }

    private void PutOnPad(Room room, Transform pad, int index)
    {
        transform.SetParent(pad, false);
        transform.localPosition = Vector3.zero;
        room.CurrentCats[index] = this;
        _onPad = true;
    }

    private void OnPlaced(Room room)
    {
        PlayerPrefs.SetInt("Tutorial Moving Cats", 1);
        Finger.Instance.Kill();
        room.CheckIfReadyForBreeding();
    }

    private void SetRaycastTarget(bool value)
    {
        var image = GetComponent<Image>();
        if (image != null)
            image.raycastTarget = value;
    }
}
