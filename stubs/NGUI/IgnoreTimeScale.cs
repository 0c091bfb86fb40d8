// Replacement for NGUI 2.x IgnoreTimeScale: base of behaviours that animate in real time, so they
// keep moving while the game is paused (Time.timeScale = 0).
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mTimeStart = 0f;
	float mTimeDelta = 0f;
	bool mTimeStarted = false;

	protected virtual void OnEnable() { mTimeStarted = true; mTimeDelta = 0f; mTimeStart = Time.realtimeSinceStartup; }

	// Real seconds since the previous call (at most one second).
	protected float UpdateRealTimeDelta()
	{
		float rt = Time.realtimeSinceStartup;
		mTimeDelta = mTimeStarted ? Mathf.Clamp(rt - mTimeStart, 0f, 1f) : 0f;
		mTimeStarted = true;
		mTimeStart = rt;
		return mTimeDelta;
	}
}
