using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public const float DEFAULT_SFX_VOL = 1;
    public const float DEFAULT_BGM_VOL = 0.5f;

    private SoundControl soundControl;
    /// <summary>
    /// Static, so every AudioManager shares one background source. It lives on an object kept by
    /// DontDestroyOnLoad, so it survives scene loads.
    /// </summary>
    private static AudioSource backgroundMusic;

    /// <summary>
    /// Replaced from the user profile in Start; 1 until then.
    /// </summary>
    float currentBGMVolume = 1;
    float currentSFXVolume = 1;

    public SoundControl SoundControl
    {
        get
        {
            return soundControl;
        }
        set
        {
            soundControl = value;
        }
    }

    /// <summary>
    /// Resumes the background music.
    /// </summary>
    public void ResumeBackgroundMusic()
    {
        if (backgroundMusic != null)
        {
            backgroundMusic.Play();
        }
    }

    /// <summary>
    /// Stops the background music.
    /// </summary>
    public void StopBackgroundMusic()
    {
        if (backgroundMusic != null)
        {
            backgroundMusic.Stop();
        }
    }

    void Start()
    {
        ReloadSoundVolume();
    }

    /// <summary>
    /// Only clips started afterwards use the new volumes. Sources already playing keep theirs.
    /// </summary>
    public void ReloadSoundVolume()
    {
        currentBGMVolume = Manager.UserProfileManager.BackgroundMusicVolume;
        currentSFXVolume = Manager.UserProfileManager.SoundEffectVolume;
    }

    #region Background music

    /// <summary>
    /// Plays the background music.
    /// </summary>
    /// <param name="clip">Clip.</param>
    public AudioSource PlayBackgroundMusic(AudioClip clip)
    {
        return PlayBackgroundMusic(clip, currentBGMVolume);
    }

    public AudioSource PlayBackgroundMusic(AudioClip clip, bool loop)
    {
        return PlayBackgroundMusic(clip, currentBGMVolume,loop);
    }

    /// <summary>
    /// Plays the background music.
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="volume">Volume.</param>
    public AudioSource PlayBackgroundMusic(AudioClip clip, float volume, bool loop)
    {
        return PlayBackgroundMusic(clip, volume, 1.0f, loop);
    }


    /// <summary>
    /// Plays the background music.
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="volume">Volume.</param>
    public AudioSource PlayBackgroundMusic(AudioClip clip, float volume)
    {
        return PlayBackgroundMusic(clip, volume, 1.0f, true);
    }
    
    
    /// <summary>
    /// Plays the background music.
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="volume">Volume.</param>
    public AudioSource PlayBackgroundMusic(AudioClip clip, float volume, float pitch, bool loop)
    {
        // The first call creates the persistent object; later calls reuse it.
        if (backgroundMusic == null)
        {
            // Create an empty game object
            GameObject go = new GameObject("Background Music");
            DontDestroyOnLoad(go);
            backgroundMusic = go.AddComponent<AudioSource>();
            backgroundMusic.loop = loop;

        }
		
        // Settings are reapplied only when the clip or the volume differs. A new pitch or loop
        // value alone, with the same clip and volume, is not applied.
        if (backgroundMusic.clip != clip || backgroundMusic.volume != volume)
        {
            // set clip and play source
            backgroundMusic.clip = clip;
            backgroundMusic.loop = loop;
            backgroundMusic.volume = volume;
            backgroundMusic.pitch = pitch;
        }
		
        // Asking for the clip that is already playing does not restart it.
        if (!backgroundMusic.isPlaying)
        {
            backgroundMusic.enabled = true;
            backgroundMusic.Play();
        }
        
        return backgroundMusic;
    }
    #endregion

    #region Sound effects
    /// <summary>
    /// Plays the sound.
    /// </summary>
    /// <param name="clip">Sound Clip</param>
    public AudioSource Play(AudioClip clip)
    {
        return Play(clip, false);
    }

    /// <summary>
	/// Plays the sound,if the clip play ended, it will destory by itself
    /// </summary>
    /// <param name="clip">Sound Clip</param>
    /// <param name="loop">Loop.</param>
    public AudioSource Play(AudioClip clip, bool loop)
    {
        return Play(clip, loop, Vector3.zero);
    }

    /// <summary>
    /// Plays the sound at a specific position.
    /// </summary>
    /// <param name="clip">Sound Clip</param>
    /// <param name="loop">Loop.</param>
    public AudioSource Play(AudioClip clip, bool loop, Vector3 position)
    {
        return Play(clip, loop, position, currentSFXVolume);
    }



    /// <summary>
    /// Plays the sound.
    /// </summary>
    /// <param name="clip">Sound Clip</param>
    /// <param name="loop">Loop.</param>
    public AudioSource Play(AudioClip clip, bool loop, Vector3 position, float volume)
    {
        return Play(clip, loop, position, volume, 1.0f);
    }

    /// <summary>
    /// Plays the sound.
    /// </summary>
    /// <param name="clip">Sound Clip</param>
    /// <param name="loop">Loop.</param>
    /// <param name="Pitch">Pitch Modifier</param>
    /// <returns></returns>
    public AudioSource Play(AudioClip clip, bool loop, Vector3 position, float volume, float pitch)
    {
        // Create an empty game object
        GameObject go = new GameObject("Audio: " + clip.name);
        go.transform.position = position;

        // Create the source
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
        
        // Looping sources are never destroyed here; the caller must destroy the returned source's
        // object.
        if (loop)
        {
            source.loop = loop;
        }else{
            // Lifetime scales with pitch: a 2 s clip at pitch 2 is destroyed after 1 s.
            Destroy(go, clip.length / pitch);
        }
        
        return source;
    }
    #endregion
}
