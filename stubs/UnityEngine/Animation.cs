// Stand-in for Unity's legacy Animation (UnityEngine): no playback; Play records the clip name (lastPlayed), and as the clips carry no
// frames (no art) an animation plays only during the frame it was started in. AnimationCurve evaluates its keys.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		int startFrame = -1;
		public string lastPlayed { get; private set; }
		public bool isPlaying => startFrame == Time.frameCount;
		public bool Play() => Play(lastPlayed ?? "");
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;
		public bool Play(string animation)
		{
			if (!states.ContainsKey(animation)) states[animation] = new AnimationState();
			lastPlayed = animation; startFrame = Time.frameCount;
			return true;
		}
		public bool IsPlaying(string name) => isPlaying && lastPlayed == name;
	}

	public class AnimationState
	{
		public float speed { get; set; } = 1f;
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> list = new List<Keyframe>();
		public AnimationCurve(params Keyframe[] keys) { list.AddRange(keys.OrderBy(k => k.time)); }
		public int AddKey(Keyframe key) { int i = list.FindIndex(k => k.time > key.time); if (i < 0) i = list.Count; list.Insert(i, key); return i; }
		// Hermite between neighbouring keys, as Unity evaluates curves.
		public float Evaluate(float t)
		{
			if (list.Count == 0) return 0f;
			if (t <= list[0].time) return list[0].value;
			if (t >= list[list.Count - 1].time) return list[list.Count - 1].value;
			int i = list.FindIndex(k => k.time > t);
			Keyframe a = list[i - 1], b = list[i];
			float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
		}
	}
}
