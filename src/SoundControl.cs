/*
 * Holds a scene's sound clips and plays them through Manager.Audio, registering itself there in
 * Start as the active sound controller. CommonSFX values and integer indices pick clips by
 * position from the two serialized arrays, so each array's order in the inspector must match the
 * indices used. Background music can start by itself on Start and on each enable.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{
	public const string RESOURCE_HERO_VO_DIR = "Sound/VO/StartStage";
	public const string KEY_START_VO_SOUND = "StartVO";
	
	public const string RESOURCE_HERO_VICTORY_DIR = "Sound/VO/Victory";
	public const string KEY_WIN_SOUND = "Victory";
	public const string KEY_LOSE_SOUND = "Lose";

	public const string RESOURCE_SUMMON_SFX_DIR = "Sound/VO/SummonSfx";
	
	public enum CommonSFX
	{
		Unlock,
		Message,
		Warning,
		PopupClose,
		Button01,
		Button02,
	}

	public enum LobbySFX
	{
		Ready,
	}
	
	public enum UpgradeSFX
	{
		PurchaseSuccess,
		UnlockItem,
	}
	
	public enum HeroSelectSFX
	{
		HERO01StartVO,
		HERO02StartVO,
		HERO03StartVO,
	}
	
	public enum InGameSFX
	{
		Victory,
		Fail,
		Summon,
		PickCoin,
		PickMP,
		PickGem,
		PickItem,
		Heal,
		MPLevelUp,
	}
	
	
	/// <summary>
	/// Indexed by (int)CommonSFX; Warning, for example, picks element 2.
	/// </summary>
	[SerializeField]		
	private AudioClip[]		CommonSFXList;
	
	/// <summary>
	/// Indexed by the int passed to the public PlaySFX overloads.
	/// </summary>
	[SerializeField]		
	private AudioClip[]		SFXList;

	[SerializeField]
	private AudioClip bgmSound;
	public	AudioClip BgmSound
	{
		get{ return bgmSound;}
		set{ bgmSound = value; }
	}

	[SerializeField]		
	private bool			checkAudioListener = false;

	/// <summary>
	/// With this set and a clip assigned, music starts in OnEnable and again in Start. Both run on
	/// first activation, so PlayBackgroundMusic is called twice then.
	/// </summary>
	[SerializeField]		
	private bool			automaticalPlayBGM = false;

	
	public void Start ()
	{	
		//Set Volume
		Manager.Audio.ReloadSoundVolume();

		// --- Code for debugging ---
		if (checkAudioListener)
		{
			// If you don't check audio listener, just ignored it.
			Debug.Log("--- Check audio listener in " + Manager.SceneManager.CurrentScene);

			// Find object which has AudioListener component
			AudioListener[] currentAudioListener = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
			foreach(AudioListener listener in currentAudioListener)
				Debug.Log(listener.name);
		}
		// --- Code for debugging ---
		
		// Play background music
		if (bgmSound != null && automaticalPlayBGM)
		{
			Manager.Audio.PlayBackgroundMusic(bgmSound);
		}
		
		// Other scripts reach this instance through Manager.Audio.SoundControl, for example to
		// play the unlock sound.
		Manager.Audio.SoundControl = this;
	}
	
	public void OnEnable()
	{
		if (bgmSound != null && automaticalPlayBGM)
		{
			Manager.Audio.PlayBackgroundMusic(bgmSound);
		}
	}
	
	public void OnDisable()
	{
		
	}
	
	public void PlayBGMWithVolume(float volume)
	{
		Manager.Audio.PlayBackgroundMusic(bgmSound, volume);
	}
	
	public void PlayCommonSFX(CommonSFX sfx)
	{
		// An enum value past the end of the array plays nothing.
		if ((int)sfx < CommonSFXList.Length)
			PlaySFX(CommonSFXList[(int)sfx], false);
	}
	
	public void PlayCommonSFX(CommonSFX sfx, float volume)
	{
		if ((int)sfx < CommonSFXList.Length)
			PlaySFX(CommonSFXList[(int)sfx], false, volume);
	}
	
	public AudioSource PlaySFX(int sfx)
	{
		return PlaySFX(sfx, false);
	}
	
	public AudioSource PlaySFX(int sfx, bool loop)
	{
		// Returns null when the index has no clip, as does a failed playback, so callers must
		// handle a null source.
		if (sfx < SFXList.Length)
			return PlaySFX(SFXList[sfx], loop);
		else
			return null;
	}
	
	public AudioSource PlaySFX(int sfx, float volume)
	{
		if (sfx < SFXList.Length)
			return PlaySFX(SFXList[sfx], false, volume);
		else
			return null;
	}

	private AudioSource PlaySFX(AudioClip clip, bool loop)
    {
		// A playback exception is logged with the scene and clip names and becomes a null result.
		try
		{
			return Manager.Audio.Play(clip, loop);
		}
		catch (System.Exception e)
		{
			Debug.Log("** EXCEPTION " + e.Message + "\n" + Manager.SceneManager.CurrentScene + " Fail to play SFX : " + clip.name);
		}

		return null;
    }
	
	private AudioSource PlaySFX(AudioClip clip, bool loop, float volume)
    {
		try
		{
			// The volume overload plays at the world origin.
			return Manager.Audio.Play(clip, loop, Vector3.zero, volume);
		}
		catch (System.Exception e)
		{
			Debug.Log("** EXCEPTION " + e.Message + "\n" + Manager.SceneManager.CurrentScene + " Fail to play SFX : " + clip.name);
		}
		
		return null;
    }
}
