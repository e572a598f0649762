/*
 * One room slot in a list that mirrors its SlotData. It shows a lock while the slot is unbought,
 * the basket icon only when it is bought and has a basket, a state text and a selection marker.
 * Validate links the data and finds the four parts by fixed child order.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class PanelSlotRoom : MonoBehaviour
{
    [SerializeField] private SlotData data;
    [SerializeField] private Image _roomBasket;
    [SerializeField] private Text _stateText;
    [SerializeField] private GameObject _selection;
    [SerializeField] private GameObject _lock;

    /// <summary>
    /// Reads lock state from the lock object, which UpdateValues keeps in step with data.Bought.
    /// </summary>
    public bool isLoced => _lock.activeSelf;

    public void Validate(SlotData slotData)
    {
        data = slotData;
        _roomBasket = transform.GetChild(0).GetComponent<Image>();
        _stateText = transform.GetChild(1).GetComponent<Text>();
        _selection = transform.GetChild(2).gameObject;
        _lock = transform.GetChild(3).gameObject;
    }

    private void OnEnable()
    {
        // Listening only while enabled means a disabled slot is not updated. Pairing this with
        // OnDisable keeps the handler from being added twice.
        data.OnValueChanged += UpdateValues;
    }

    private void OnDisable()
    {
        data.OnValueChanged -= UpdateValues;
    }

    private void UpdateValues()
    {
        _lock.SetActive(!data.Bought);
        _roomBasket.gameObject.SetActive(data.Bought && data.Basket);
        // With no basket the sprite is cleared, and the image above is hidden as well.
        _roomBasket.sprite = data.Basket ? data.Basket.icon : null;
    }

    public void SetText(string text)
    {
        // An empty text falls back to a localized label chosen by whether the slot is bought.
        if (text.IsNullOrEmpty())
            _stateText.text = Localizator.localized(data.Bought ? "basket_done" : "basket_locked");
        else
            _stateText.text = text;
    }

    public void SetSelection(bool selected)
    {
        _selection.SetActive(selected);
    }
}
