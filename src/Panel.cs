/*
 * Base panel that holds a cat, appears by switching on, and on Hide slides to world x -10 over one
 * second before switching off.
 */
using DG.Tweening;
using UnityEngine;

public class Panel : MonoBehaviour
{
    protected Cat _cat;

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void SetCat(Cat cat)
    {
        _cat = cat;
    }

    public void Hide()
    {
        transform.DOMoveX(-10, 1f).SetEase(Ease.OutQuad).OnComplete(() => { gameObject.SetActive(false); });
    }
}
