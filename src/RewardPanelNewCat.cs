/*
 * Reveals a cat opened for the first time. It fills the sprite, name and description from the
 * inherited _cat, fades the background in, animates the picture, ribbon and texts into place and
 * plays a sound.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RewardPanelNewCat : Panel {

    public GameObject NewBadge;
    public GameObject NewCatRibbon;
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
        GetComponent<Image>().DOFade(1, 1);

        ImageCat.transform.localScale = new Vector3(0,0,0);
        ImageCat.transform.DOScale(new Vector3(1,1,1), 1).SetEase(Ease.OutBounce);

        // Each element's y is stored, the element is shifted away, then tweened back, so it slides
        // in to where the layout placed it; the ribbon drops from 3 units above.
        float y = NewCatRibbon.transform.position.y;
        NewCatRibbon.transform.position += new Vector3(0, 3);
        NewCatRibbon.transform.DOMoveY(y, 2).SetEase(Ease.OutElastic);

        y = TextName.transform.position.y;
        TextName.transform.position += new Vector3(0, -10);
        TextName.transform.DOMoveY(y, 0.7f);

        y = TextDescription.transform.position.y;
        TextDescription.transform.position += new Vector3(0, -10);
        TextDescription.transform.DOMoveY(y, 0.7f);

        SoundPlayer.Instance.PlaySingle(SoundPlayer.Instance.Steam);
    }
}
