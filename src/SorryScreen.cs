/*
 * Shows a pulsing spirit image and, optionally, two bobbing essence objects, then sends them up
 * off screen on Hide. The 1000 money reward is credited only if setEssenseReward ran before Hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SorryScreen : MonoBehaviour
{
    public Image Spirit;
    public Transform Essense1;
    public Transform Essense2;

    private bool _essenceShown;

    public void Show()
    {
        gameObject.SetActive(true);

        Spirit.DOFade(0.7f, 1.3f).SetLoops(-1, LoopType.Yoyo);
    }

    public void setEssenseReward()
    {
        _essenceShown = true;
        var essence1Y = Essense1.position.y;
        var essence2Y = Essense2.position.y;
        Essense1.gameObject.SetActive(true);
        // Each essence bobs around the position read just before its tween starts, by 0.15 and
        // 0.05 units respectively.
        Essense1.DOMoveY(essence1Y + 0.15f, 0.9f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        Essense2.gameObject.SetActive(true);
        Essense2.DOMoveY(essence2Y + 0.05f, 0.9f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }

    public void Hide()
    {
        Spirit.rectTransform.DOMoveY(10f, 2f).OnComplete(() => gameObject.SetActive(false));

        if (!_essenceShown) return;

        Essense1.DOKill();
        Essense1.DOMoveY(9f, 1.9f);
        Essense2.DOKill();
        Essense2.DOMoveY(9f, 1.9f).OnComplete(() => GameValues.Money += 1000);
    }
}
