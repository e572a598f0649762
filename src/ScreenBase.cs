/*
 * Base for screens switched through one current screen. Show hides the current screen, becomes
 * current and may show an interstitial ad; Hide only deactivates the object.
 */
using UnityEngine;

public class ScreenBase : MonoBehaviour
{
    static int adCount = 0;

    public ScreenBase()
    {

    }

    public virtual void Show()
    {
        // Showing the current screen again does nothing and shows no ad.
        if (ScreenControllerCat.Instance.currentScreen == this)
            return;
        ScreenControllerCat.Instance.currentScreen.Hide();
        ScreenControllerCat.Instance.currentScreen = this;
        
        showAd();
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowNext(ScreenBase next)
    {
        Hide();
        next.Show();
    }

    void showAd()
    {
        // This counts every Show, even those skipped below; ads need at least one recorded run and
        // NoAds unset.
        adCount++;
        if (GameValues.NoAds)
            return;
        if (PlayerPrefs.GetInt("runs", 0) < 1)
            return;
        Dordevel.DordevelLocator.getPlugin().ShowInterstitial();
    }
}
