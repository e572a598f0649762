/*
 * Singleton panel that shows the art for a newly opened book and slides away on Hide. Instance
 * finds the panel in the scene on first use and caches it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class NewBookPanel : MonoBehaviour
{
    private static NewBookPanel _instance;
    public static NewBookPanel Instance
    {
        get
        {
            // The cached reference is looked up again only when it is null or the object has been
            // destroyed.
            if (_instance == null)
            {
                _instance = FindObjectOfType<NewBookPanel>();
            }
            return _instance;
        }
    }

    public Image Book;
    public Sprite[] BookSprite;

    public virtual void Show(int book)
    {
        // Position is reset because Hide slides the panel away; a running slide is stopped.
        transform.DOKill();
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(true);
        // Book numbers start at 1, so book 1 uses BookSprite[0].
        Book.sprite = BookSprite[book - 1];
    }

    public void Hide()
    {
        transform.DOMoveX(-10, 1f).SetEase(Ease.OutQuad).OnComplete(() => { gameObject.SetActive(false); });
    }
}
