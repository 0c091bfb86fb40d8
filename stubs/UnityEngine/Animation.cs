// Stand-in for Unity's legacy Animation (UnityEngine): no playback; Play/CrossFade record the clip name, Stop ends it. AnimationCurve evaluates its keys.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public float length => clip?.length ?? 0f;
		public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
		public WrapMode wrapMode { get; set; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing { get; private set; }

		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;
		public bool isPlaying => playing != null;
		public bool Play() => Play(clip?.name ?? states.Keys.FirstOrDefault());
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		public bool Play(string animation, PlayMode mode)
		{
			if (animation == null) return false;
			if (!states.ContainsKey(animation)) AddClip(new AnimationClip { name = animation }, animation);
			playing = animation;
			AnimationState s = states[animation];
			s.enabled = true; s.time = 0;
			return true;
		}
		public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);
		public bool IsPlaying(string name) => playing == name;
		public void Stop() { playing = null; foreach (AnimationState s in states.Values) s.enabled = false; }
		public void Stop(string name) { if (playing == name) Stop(); }
		public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState { clip = clip, name = newName, wrapMode = wrapMode };
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public int GetClipCount() => states.Count;
		public IEnumerator GetEnumerator() => states.Values.ToList().GetEnumerator();
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> list = new List<Keyframe>();
		public AnimationCurve(params Keyframe[] keys) { list.AddRange(keys.OrderBy(k => k.time)); }
		public Keyframe[] keys { get => list.ToArray(); set { list.Clear(); list.AddRange(value.OrderBy(k => k.time)); } }
		public int length => list.Count;
		public int AddKey(Keyframe key) { int i = list.FindIndex(k => k.time > key.time); if (i < 0) i = list.Count; list.Insert(i, key); return i; }
		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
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
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { float k = (v1 - v0) / (t1 - t0); return new AnimationCurve(new Keyframe(t0, v0, 0, k), new Keyframe(t1, v1, k, 0)); }
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
	}
}
