/*
 * Runs the settings screen: it switches the language between Russian and English, toggles sound,
 * and shows whether ads have been removed. The mute choice is saved in PlayerPrefs under "sound
 * mute". Initialize must run at startup to apply a saved mute, because ToggleSound and ToggleMusic
 * flip _muteSound from whatever value it holds.
 */
using UnityEngine;
using Dordevel;

public class SettingsScreen : ScreenBase
{
    public LocalTab SoundTab;

    [SerializeField]
    GameObject AdsOn;
    [SerializeField]
    GameObject AdsOff;
    [SerializeField]
    GameObject NoAdsPopup;

    /// <summary>
    /// True when the current language is Russian; it is read from Localizator on each Show and
    /// flipped by the language button.
    /// </summary>
    bool isRus;

    bool _muteSound;


    public override void Show()
    {
        // Reads the language again on each Show, so the toggle starts from the language in use.
        isRus = (Localizator.GetLanguage() == SystemLanguage.Russian);
        gameObject.SetActive(true);
        base.Show();
        AdsOff.SetActive(GameValues.NoAds);
        AdsOn.SetActive(!GameValues.NoAds);
        SoundTab.switchLanguage(!isRus);
    }

    public void OpenNoAdsPopup()
    {
        NoAdsPopup.SetActive(true);
        Hide();
    }

    public void PressLanguageButton()
    {
        SoundPlayer.Instance.RandomizeSfx(SoundPlayer.Instance.Button);
        isRus = !isRus;
        (isRus ? new System.Action(Localizator.LocalizatorSetRussian) : (System.Action)Localizator.LocalizatorSetEnglish)();
        SoundTab.switchLanguage(!isRus);
    }

    public void ToggleSound()
    {
        SoundPlayer.Instance.mute();
        MusicPlayer.Instance.mute();
        // _muteSound is flipped to follow the players and is saved as 1 or 0.
        _muteSound = !_muteSound;
        SoundTab.Active = !_muteSound;
        PlayerPrefs.SetInt("sound mute", _muteSound ? 1 : 0);
        SoundPlayer.Instance.RandomizeSfx(SoundPlayer.Instance.Button);
    }

    public void ToggleMusic()
    {
        SoundPlayer.Instance.mute();
        _muteSound = !_muteSound;
        ServiceLocator.MusicController.MuteMusic(_muteSound);
        SoundTab.Active = !_muteSound;
        PlayerPrefs.SetInt("sound mute", _muteSound ? 1 : 0);
        ServiceLocator.MusicController.PlayClick();
    }

    public void MoreGames()
    {
        Application.OpenURL("market://search?q=DordeVel+Casual");
    }

    public void ShowGPServicesUI()
    {

    }

    public void ToggleGDPRSettings()
    {
        // Opens the policy dialog and only logs the result it reports.
        PolicyChecker.ShowDialog(true, (res) =>
        {
            Debug.Log("On policy close: " + res);
        });
    }

    public void Initialize()
    {
        // Only a saved 1 counts as muted; with no key the default 0 leaves sound on and nothing is
        // called.
        _muteSound = PlayerPrefs.GetInt("sound mute", 0) == 1;
        if (_muteSound)
        {
            SoundPlayer.Instance.mute();
            MusicPlayer.Instance.mute();
            SoundTab.Active = !_muteSound;
        }
    }
}
