/*
 * Shows comic pages in Russian or English, chosen from the localizer's language, with English for
 * any language other than Russian. Start loads the opening comic into the Comic on the first child
 * and hides the fake loading object after three seconds. Two entry points load the progress comic
 * or the book-opened comic and then show the screen with the top bar hidden.
 */
using UnityEngine;
using Dordevel;

public class ComicScreen : ScreenBase
{
    public Sprite[] StartComic_Ru;
    public Sprite[] StartComic_En;
    public Sprite[] ProgressComic_Ru;
    public Sprite[] ProgressComic_En;
    public Sprite[] BookOpenedComic_Ru;
    public Sprite[] BookOpenedComic_En;
    private bool isRussian => Localizator.GetLanguage() == SystemLanguage.Russian;

    public GameObject fakeLoading;

    private Comic _comic;

    public void Start()
    {
        _comic = transform.GetChild(0).GetComponent<Comic>();
        _comic.SetPages(isRussian ? StartComic_Ru : StartComic_En);

        // Three seconds after Start, CloseFakeLoading runs. It skips the deactivation if the
        // object has been destroyed or was never assigned.
        Invoke(nameof(CloseFakeLoading), 3f);
    }

    public void ShowThirdCatComic()
    {
        _comic.SetPages(isRussian ? ProgressComic_Ru : ProgressComic_En);
        Show();
    }

    public void ShowBookComic()
    {
        _comic.SetPages(isRussian ? BookOpenedComic_Ru : BookOpenedComic_En);
        Show();
    }

    public override void Show()
    {
        ScreenControllerCat.Instance.topBar.Hide();

        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    private void CloseFakeLoading()
    {
        if (fakeLoading)
            fakeLoading.SetActive(false);
    }
}
