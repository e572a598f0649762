/*
 * Reveals a cat that was opened before. It fills the sprite and texts from _cat, fades the
 * background to 80% alpha, pops the picture in after a 0.1-second delay and slides both texts up
 * from 8 units below their layout position.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RewardPanelOldCat : Panel {

    public Image ImageCat;
    public Text TextName;
    public Text TextDescription;

    public override void Show()
    {
        gameObject.SetActive(true);
        ImageCat.sprite = _cat.Image;
        TextName.text = _cat.Name;
        TextDescription.text = _cat.Description;
        GetComponent<Image>().color = new Color(1, 1, 1, 0);
        GetComponent<Image>().DOFade(0.8f, 0.7f);

        ImageCat.transform.localScale = new Vector3(0,0,0);
        ImageCat.transform.DOScale(new Vector3(1,1,1), 0.7f).SetEase(Ease.OutBounce).SetDelay(0.1f);

        float y = TextName.transform.position.y;
        TextName.transform.position += new Vector3(0, -8);
        TextName.transform.DOMoveY(y, 0.7f).SetEase(Ease.OutQuint);

        y = TextDescription.transform.position.y;
        TextDescription.transform.position += new Vector3(0, -8);
        TextDescription.transform.DOMoveY(y, 0.7f).SetEase(Ease.OutQuint);
    }
}
