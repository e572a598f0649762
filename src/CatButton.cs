/*
 * Binds one cat to a book-screen button. Unopened cats show a shared neutral sprite and a
 * localized "locked" label and cannot be clicked. Opened cats show their art and name, with a
 * "new" marker that is cleared on click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CatButton : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private Button button;
    [SerializeField] private Text text;
    [SerializeField] private GameObject isNewLable;

    private Sprite Neutral => ScreenControllerCat.Instance.bookScreen.Neutral;

    private Action onClick;

    private bool isOpen;

    public void Validate()
    {
        // Finds its parts from the hierarchy. It needs a child object named "New" for the marker.
        text = GetComponentInChildren<Text>();
        image = GetComponent<Image>();
        isNewLable = transform.Find("New").gameObject;
        button = GetComponent<Button>();
    }

    public void Init(Cat cat, Action _onClick = null)
    {
        isOpen = cat.Opened;
        button.interactable = isOpen;
        image.sprite = isOpen ? cat.Image : Neutral;
        text.text = isOpen ? cat.Name : Dordevel.Localizator.localized("locked");
        isNewLable.SetActive(cat.IsNew && isOpen);
        onClick = _onClick;

        // Old listeners are removed first, so calling Init again for another cat does not stack
        // several click handlers.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        onClick?.Invoke();

        isNewLable.SetActive(false);
    }
}
