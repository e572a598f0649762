/*
 * Fills the cat info panel with the given image, name and description, then makes it visible,
 * which makes Init the way to show the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelInfo : MonoBehaviour
{
    [SerializeField] private Image CatImage;
    [SerializeField] private Text NameCat;
    [SerializeField] private Text DescriptionCat;

    public void Init(Sprite catImage, string nameCat, string descriptionCat)
    {
        CatImage.sprite = catImage;
        NameCat.text = nameCat;
        DescriptionCat.text = descriptionCat;

        gameObject.SetActive(true);
    }
}
