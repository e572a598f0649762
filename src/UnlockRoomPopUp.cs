/*
 * Pop-up that scales its panel in on Show; Activate calls the shop slot grid's Buy with 1 and then
 * hides the pop-up.
 */
using DG.Tweening;
using UnityEngine;

public class UnlockRoomPopUp : MonoBehaviour
{
    public Transform Panel;
    private int _number;
    public void Show()
    {
        gameObject.SetActive(true);
        Panel.DOKill();
        Panel.localScale = new Vector3(0, 0, 0);
        Panel.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutElastic);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        ScreenControllerCat.Instance.shop.SlotsGrid.Buy(1);
        Hide();
    }
}
