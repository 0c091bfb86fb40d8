// Stand-in for ex2D's sprite animation (exSpriteAnimation, exSpriteAnimClip, exSpriteAnimState): plays a clip by time on
// the frame loop; a Once clip stops after its length, other wrap modes keep counting time.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class exSpriteAnimClip
{
	public string name = "";
	public float length = 1;
	public int frameCount = 1;
	public WrapMode wrapMode = WrapMode.Once;
}

public class exSpriteAnimState
{
	public readonly string name;
	public readonly float length;
	public readonly WrapMode wrapMode;
	// End time of each frame.
	public readonly List<float> frameTimes = new List<float>();
	public float time;

	public exSpriteAnimState(exSpriteAnimClip clip) {
		name = clip.name;
		length = clip.length;
		wrapMode = clip.wrapMode;
		int count = Math.Max(1, clip.frameCount);
		for (int i = 1; i <= count; i++) frameTimes.Add(length * i / count);
	}
}

public class exSpriteAnimation : MonoBehaviour
{
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
	public exSpriteAnimClip defaultAnimation;
	public bool playAutomatically;

	[NonSerialized] Dictionary<string, exSpriteAnimState> states;
	exSpriteAnimState current;
	bool playing;

	public exSpriteAnimState GetAnimation(string name) {
		if (states == null) {
			states = new Dictionary<string, exSpriteAnimState>();
			foreach (var clip in animations) states[clip.name] = new exSpriteAnimState(clip);
			if (defaultAnimation != null && !states.ContainsKey(defaultAnimation.name))
				states[defaultAnimation.name] = new exSpriteAnimState(defaultAnimation);
		}
		exSpriteAnimState state;
		return name != null && states.TryGetValue(name, out state) ? state : null;
	}

	void Start() { if (playAutomatically && defaultAnimation != null) Play(defaultAnimation.name); }

	public void Play(string name) { Play(name, 0); }

	// Plays from the start of the given frame.
	public void Play(string name, int index) {
		var state = GetAnimation(name);
		if (state == null) { Debug.LogWarning("exSpriteAnimation: no animation " + name); return; }
		current = state;
		current.time = index > 0 ? state.frameTimes[Math.Min(index, state.frameTimes.Count) - 1] : 0;
		playing = true;
	}

	public void Stop() { playing = false; }

	public bool IsPlaying(string name) { return playing && current != null && (name == null || current.name == name); }

	void Update() {
		if (!playing) return;
		current.time += Time.deltaTime;
		if ((current.wrapMode == WrapMode.Once || current.wrapMode == WrapMode.Default) && current.time >= current.length) playing = false;
	}
}
