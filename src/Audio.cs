using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Plays the game's sounds through its AudioSource, efxSource (the scene sets it).
/// </summary>
public class SoundPlayer : MonoBehaviour
{
    private static SoundPlayer _instance;

    public static SoundPlayer Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<SoundPlayer>();
            return _instance;
        }
    }

    public AudioClip Button, Win, Result, Steam, Shuffle;
    public AudioSource efxSource;
    public float lowPitchRange = 0.95f;
    public float highPitchRange = 1.05f;

    public void PlaySingle(AudioClip clip)
    {
        efxSource.pitch = 1f;
        efxSource.clip = clip;
        efxSource.Play();
    }

    /// <summary>
    /// Plays the clip at a random pitch within the range, so repeated sounds vary.
    /// </summary>
    public void RandomizeSfx(AudioClip clip)
    {
        efxSource.pitch = Random.Range(lowPitchRange, highPitchRange);
        efxSource.clip = clip;
        efxSource.Play();
    }

    public void StopSong()
    {
        efxSource.Stop();
    }

    /// <summary>
    /// Toggles the sounds on and off.
    /// </summary>
    public void mute()
    {
        efxSource.mute = !efxSource.mute;
    }
}

/// <summary>
/// Plays the looping music (ServiceLocator.MusicController); clicks go through the SoundPlayer.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
    private static MusicPlayer _instance;

    public static MusicPlayer Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<MusicPlayer>();
            return _instance;
        }
    }

    public AudioClip Music;
    public AudioSource musicSource;

    public void Start()
    {
        if (Music == null || musicSource.isPlaying)
            return;
        musicSource.clip = Music;
        musicSource.loop = true;
        musicSource.Play();
    }

    /// <summary>
    /// Toggles the music on and off.
    /// </summary>
    public void mute()
    {
        musicSource.mute = !musicSource.mute;
    }

    public void MuteMusic(bool muted)
    {
        musicSource.mute = muted;
    }

    public void PlayClick()
    {
        if (SoundPlayer.Instance != null)
            SoundPlayer.Instance.RandomizeSfx(SoundPlayer.Instance.Button);
    }
}

public static class ServiceLocator
{
    public static MusicPlayer MusicController => MusicPlayer.Instance;
}
