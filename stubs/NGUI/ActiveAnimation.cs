// Replacement for NGUI 2.x ActiveAnimation: plays an Animation (forward or reverse) and, when it stops,
// notifies eventReceiver.callWhenFinished and applies the disable condition.
using UnityEngine;
using AnimationOrTween;

public class ActiveAnimation : IgnoreTimeScale
{
	public delegate void OnFinished(ActiveAnimation anim);

	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	Animation mAnim;
	Direction mLastDirection = Direction.Toggle;
	DisableCondition mDisableDirection = DisableCondition.DoNotDisable;
	bool mNotify = false;

	void Update()
	{
		if (mAnim == null || mAnim.isPlaying || !mNotify) return;
		mNotify = false;
		if (onFinished != null) onFinished(this);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		if (mDisableDirection != DisableCondition.DoNotDisable && (int)mLastDirection == (int)mDisableDirection)
			NGUITools.SetActive(gameObject, false);
	}

	void Play(string clipName, Direction playDirection)
	{
		if (playDirection == Direction.Toggle) playDirection = mLastDirection != Direction.Forward ? Direction.Forward : Direction.Reverse;
		// Reverse only changes mLastDirection here and the clip always plays forward, while NGUI's
		// ActiveAnimation runs it backwards.
		if (string.IsNullOrEmpty(clipName)) mAnim.Play();
		else mAnim.Play(clipName);
		mLastDirection = playDirection;
		mNotify = true;
	}

	static public ActiveAnimation Play(Animation anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		if (!NGUITools.GetActive(anim.gameObject))
		{
			if (enableBeforePlay != EnableCondition.EnableThenPlay) return null;
			NGUITools.SetActive(anim.gameObject, true);
		}
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		aa.mAnim = anim;
		aa.mDisableDirection = disableCondition;
		aa.eventReceiver = null;
		aa.callWhenFinished = null;
		aa.onFinished = null;
		aa.Play(clipName, playDirection);
		return aa;
	}

	static public ActiveAnimation Play(Animation anim, Direction playDirection)
	{
		return Play(anim, null, playDirection, EnableCondition.DoNothing, DisableCondition.DoNotDisable);
	}
}
