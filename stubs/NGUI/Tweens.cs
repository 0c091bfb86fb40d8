// Replacement for NGUI 2.x TweenPosition, TweenScale, TweenRotation, TweenAlpha and TweenColor:
// tweens of an object's local position/scale/rotation and of its widget's alpha/colour.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { cachedTransform.localPosition = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public bool updateTable = false;
	UITable mTable;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		cachedTransform.localScale = from * (1f - factor) + to * factor;
		if (!updateTable) return;
		if (mTable == null) mTable = NGUITools.FindInParents<UITable>(gameObject);
		if (mTable != null) mTable.repositionNow = true;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { cachedTransform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIWidget mWidget;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
		if (mWidget != null) mWidget.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	UIWidget mWidget;

	/// <summary>
	/// This stub tints only a child UIWidget; NGUI's TweenColor also falls back to a Light or the
	/// renderer's material.
	/// </summary>
	public Color color
	{
		get { if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>(); return mWidget != null ? mWidget.color : Color.black; }
		set { if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>(); if (mWidget != null) mWidget.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	static public TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
