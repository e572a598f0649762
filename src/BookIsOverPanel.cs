/*
 * Pops a panel open with an elastic scale unless its Shown flag is set. Choosing the next book
 * hides it, opens the book screen and hides the book in the top bar.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Dordevel;

public class BookIsOverPanel : MonoBehaviour
{
    public Transform Panel;
    public bool Shown;

    public void Show()
    {
        if (Shown)
            return;

        gameObject.SetActive(true);
        Panel.DOKill();
        Panel.localScale = new Vector3(0, 0, 0);
        Panel.DOScale(new Vector3(1, 1, 1), .5f).SetEase(Ease.OutElastic);
    }

    public void ChooseNextBoox()
    {
        Hide();
        ScreenControllerCat.Instance.bookScreen.Show();
        ScreenControllerCat.Instance.topBar.HideBook();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // Clearing Shown here is what lets a later Show open the panel again.
        Shown = false;
    }
}
