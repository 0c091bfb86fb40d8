// Stand-in for Unity's audio (UnityEngine): no sound output; AudioSource records what it plays.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length => 0f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume;
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }
		public void Play() { isPlaying = clip != null; time = 0; }
		public void Play(ulong delay) => Play();
		public void Stop() { isPlaying = false; time = 0; }
		public void Pause() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
		public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}
}
