// Replacement for NGUI 2.x SpringPosition: eases an object's (local or world) position towards a target
// like a spring, then notifies eventReceiver.callWhenFinished and disables itself.
using UnityEngine;

public class SpringPosition : IgnoreTimeScale
{
	public delegate void OnFinished(SpringPosition spring);

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace = false;
	public bool ignoreTimeScale = false;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	float mThreshold = 0f;

	Vector3 position
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	void Update()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		Vector3 pos = position;
		if (mThreshold == 0f) mThreshold = (target - pos).magnitude * 0.001f;
		// Each millisecond closes strength/1000 of the remaining distance.
		float ms = Mathf.Round(Mathf.Min(delta, 1f) * 1000f);
		position = pos = Vector3.Lerp(pos, target, 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms));
		if (mThreshold >= (target - pos).magnitude)
		{
			position = target;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			enabled = false;
		}
	}

	static public SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled)
		{
			sp.mThreshold = 0f;
			sp.enabled = true;
		}
		return sp;
	}
}
