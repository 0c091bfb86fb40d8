// Stand-in for 2D Toolkit's sprite animation (tk2dAnimatedSprite, tk2dSpriteAnimation, clips and frames): plays a clip by
// time on the frame loop, sends frame events and the completion delegate; a clip the library lacks (missing art) lasts one second.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public string eventInfo = "";
	public bool triggerEvent;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Once }
	public string name = "";
	public float fps = 30;
	public WrapMode wrapMode = WrapMode.Once;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public int GetClipIdByName(string name) { return Array.FindIndex(clips, c => c.name == name); }
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	public tk2dSpriteAnimation anim;
	public int clipId;
	public bool playAutomatically;
	public AnimationCompleteDelegate animationCompleteDelegate;
	public AnimationEventDelegate animationEventDelegate;

	tk2dSpriteAnimationClip currentClip;
	float clipTime;
	int frame = -1;

	public bool Playing { get; private set; }
	public float ClipTimeSeconds { get { var c = currentClip ?? Clip(clipId, null); return FrameCount(c) / c.fps; } }

	static int FrameCount(tk2dSpriteAnimationClip clip) { return Math.Max(1, clip.frames.Length); }

	tk2dSpriteAnimationClip Clip(int id, string name) {
		if (anim != null && id >= 0 && id < anim.clips.Length) return anim.clips[id];
		return new tk2dSpriteAnimationClip { name = name ?? "", fps = 1 };
	}

	void Start() { if (playAutomatically) Play(); }

	public void Play() { Play(clipId, null); }

	public void Play(string name) { Play(anim != null ? anim.GetClipIdByName(name) : -1, name); }

	void Play(int id, string name) {
		clipId = id;
		currentClip = Clip(id, name);
		clipTime = 0;
		frame = -1;
		Playing = true;
		AdvanceTo(0);
	}

	void Update() { if (Playing) AdvanceTo(clipTime + Time.deltaTime); }

	// Moves the clip to this time, sending the events of the frames it reaches and completing a Once clip at its end.
	void AdvanceTo(float time) {
		var clip = currentClip;
		int count = FrameCount(clip);
		clipTime = time;
		int target = (int)(time * clip.fps);
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once) target = Math.Min(target, count);
		while (frame < target && Playing && clip == currentClip) {
			frame++;
			if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && frame == count) {
				Playing = false;
				if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
				return;
			}
			int i = frame % count;
			if (i < clip.frames.Length && clip.frames[i].triggerEvent && animationEventDelegate != null)
				animationEventDelegate(this, clip, clip.frames[i], i);
		}
	}
}
