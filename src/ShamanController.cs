/*
 * Animates the shaman in from the left, leaves it swaying, and later slides it out to the right.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShamanController : MonoBehaviour
{
    public void StartAnimation()
    {
        // Killing old tweens first keeps a running sway or exit from fighting the entry.
        transform.DOKill();
        gameObject.SetActive(true);
        transform.localPosition = new Vector3(-650, transform.localPosition.y, 0);
        transform.localRotation = Quaternion.Euler(0, 0, 90);
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMoveX(0, 1).SetEase(Ease.InQuad)).Join(transform.DOLocalRotate(new Vector3(0, 0, 0), 1).SetEase(Ease.InSine)).Append(transform.DOLocalRotate(new Vector3(-10, 0, -10), 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad)).OnComplete(() =>
        {
            seq.Kill();
            // This sway loops forever; the DOKill in FinishAnimation stops it.
            transform.DOLocalRotate(new Vector3(10, 0, 10), 2f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        });
    }

    public void FinishAnimation()
    {
        transform.DOKill();
        transform.DOLocalMoveX(650, 1f).SetEase(Ease.InQuad).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
