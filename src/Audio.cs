using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Plays the game's sounds through one AudioSource (its own, made if the object has none).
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

    private AudioSource Source
    {
        get
        {
            if (efxSource == null)
                efxSource = GetComponent<AudioSource>();
            if (efxSource == null)
                efxSource = gameObject.AddComponent<AudioSource>();
            return efxSource;
        }
    }

    public void PlaySingle(AudioClip clip)
    {
        Source.pitch = 1f;
        Source.clip = clip;
        Source.Play();
    }

    /// <summary>
    /// Plays the clip at a random pitch within the range, so repeated sounds vary.
    /// </summary>
    public void RandomizeSfx(AudioClip clip)
    {
        Source.pitch = Random.Range(lowPitchRange, highPitchRange);
        Source.clip = clip;
        Source.Play();
    }

    public void StopSong()
    {
        Source.Stop();
    }

    /// <summary>
    /// Toggles the sounds on and off.
    /// </summary>
    public void mute()
    {
        Source.mute = !Source.mute;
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

    private AudioSource Source
    {
        get
        {
            if (musicSource == null)
                musicSource = GetComponent<AudioSource>();
            if (musicSource == null)
                musicSource = gameObject.AddComponent<AudioSource>();
            return musicSource;
        }
    }

    public void Start()
    {
        if (Music == null || Source.isPlaying)
            return;
        Source.clip = Music;
        Source.loop = true;
        Source.Play();
    }

    /// <summary>
    /// Toggles the music on and off.
    /// </summary>
    public void mute()
    {
        Source.mute = !Source.mute;
    }

    public void MuteMusic(bool muted)
    {
        Source.mute = muted;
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
