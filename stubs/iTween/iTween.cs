// Replacement for iTween (Bob Berkebile's tweening library): each call adds an iTween component to the target
// that tweens in Update with Time.deltaTime and sends onupdate/oncomplete by SendMessage, as the game's callers use it.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// Only four of iTween's ease types exist here, so an easetype naming any other makes
	/// Enum.Parse in Launch throw.
	/// </summary>
	public enum EaseType { linear, spring, easeInQuad, easeOutSine }
	/// <summary>
	/// There is no loop member, unlike iTween's none, loop and pingPong, so a looptype of "loop"
	/// makes Enum.Parse in Launch throw.
	/// </summary>
	public enum LoopType { none, pingPong }

	public string type;
	public float time, delay;
	public EaseType easeType = EaseType.linear;
	public LoopType loopType = LoopType.none;
	Hashtable args;
	bool started, reverse, stopped, local;
	float runningTime;
	Vector3 from3, to3;
	float fromF, toF, speed;

	public static Hashtable Hash(params object[] keysAndValues) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
			hash[((string)keysAndValues[i]).ToLowerInvariant()] = keysAndValues[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, "moveadd", args); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	public static int Count(GameObject target, string type) {
		int n = 0;
		foreach (iTween tween in target.GetComponents<iTween>())
			if (!tween.stopped && tween.Is(type)) n++;
		return n;
	}

	public static void Stop(GameObject target) { Stop(target, null); }

	public static void Stop(GameObject target, string type) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			if (tween.stopped || !tween.Is(type)) continue;
			tween.stopped = true;
			Destroy(tween);
		}
	}

	bool Is(string kind) {
		return kind == null || string.Equals(type.StartsWith("move") ? "move" : type, kind, StringComparison.OrdinalIgnoreCase);
	}

	static void Launch(GameObject target, string type, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = args;
		tween.time = args.Contains("time") ? F(args["time"]) : 1f;
		tween.speed = args.Contains("speed") ? F(args["speed"]) : 0f;
		tween.delay = args.Contains("delay") ? F(args["delay"]) : 0f;
		if (args["easetype"] != null) tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString(), true);
		if (args["looptype"] != null) tween.loopType = (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true);
		tween.local = args.Contains("islocal") && (bool)args["islocal"];
	}

	static float F(object value) { return Convert.ToSingle(value); }

	Vector3 Position {
		get { return local ? transform.localPosition : transform.position; }
		set { if (local) transform.localPosition = value; else transform.position = value; }
	}

	float Get(string key, float fallback) { return args.Contains(key) ? F(args[key]) : fallback; }

	Vector3 Amount(float fallback) {
		if (args["amount"] is Vector3) return (Vector3)args["amount"];
		return new Vector3(Get("x", fallback), Get("y", fallback), Get("z", fallback));
	}

	Vector3 Target(Vector3 v) {
		if (args["position"] is Transform) return ((Transform)args["position"]).position;
		if (args["position"] is Vector3) return (Vector3)args["position"];
		return new Vector3(Get("x", v.x), Get("y", v.y), Get("z", v.z));
	}

	void Begin() {
		started = true;
		switch (type) {
		case "value": fromF = F(args["from"]); toF = F(args["to"]); break;
		case "scale":
			from3 = transform.localScale;
			Vector3 a = Amount(1f);
			to3 = new Vector3(from3.x * a.x, from3.y * a.y, from3.z * a.z);
			break;
		case "shake": from3 = Position; to3 = Amount(0f); break;
		case "moveadd": from3 = Position; to3 = from3 + Amount(0f); break;
		default: from3 = Position; to3 = Target(from3); break;
		}
		if (speed > 0f && type.StartsWith("move")) time = Vector3.Distance(from3, to3) / speed;
	}

	void Update() {
		if (stopped) return;
		if (!started) {
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
		}
		runningTime += Time.deltaTime;
		float percent = time > 0f ? Mathf.Clamp01(runningTime / time) : 1f;
		Apply(reverse ? 1f - percent : percent);
		if (percent < 1f) return;
		if (loopType == LoopType.none) {
			stopped = true;
			Destroy(this);
		} else {
			runningTime = 0f;
			if (loopType == LoopType.pingPong) reverse = !reverse;
		}
		Call("oncomplete", args["oncompleteparams"]);
	}

	void Apply(float t) {
		float e = Ease(t);
		switch (type) {
		case "value":
			float value = fromF + (toF - fromF) * e;
			Call("onupdate", value);
			return;
		case "scale": transform.localScale = from3 + (to3 - from3) * e; break;
		case "shake":
			float left = t < 1f ? 1f - t : 0f;
			Position = from3 + new Vector3(UnityEngine.Random.Range(-to3.x, to3.x), UnityEngine.Random.Range(-to3.y, to3.y), UnityEngine.Random.Range(-to3.z, to3.z)) * left;
			break;
		default: Position = from3 + (to3 - from3) * e; break;
		}
		Call("onupdate", args["onupdateparams"]);
	}

	float Ease(float t) {
		switch (easeType) {
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
		// This is a damped cosine rising from 0 to 1, not the spring formula iTween itself uses,
		// so spring-eased motion follows a different path.
		case EaseType.spring: return 1f - (1f - t) * (1f - t) * Mathf.Cos(t * Mathf.PI * 3f);
		default: return t;
		}
	}

	void Call(string callback, object param) {
		string method = args[callback] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = args[callback + "target"] as GameObject ?? gameObject;
		if (param != null) receiver.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}
