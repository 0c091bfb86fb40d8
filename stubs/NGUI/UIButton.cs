// Replacement for NGUI 2.x UIButton: tints the target widget with the hover/pressed/disabled colour.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	Color mColor;
	bool mStarted = false;

	public bool isEnabled
	{
		get { Collider col = collider; return enabled && (col == null || col.enabled); }
		set
		{
			Collider col = collider;
			if (col != null) col.enabled = value;
			UpdateColor(value);
		}
	}

	void Init()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponentInChildren<UIWidget>();
		mColor = widget != null ? widget.color : Color.white;
	}

	void Start() { Init(); if (!isEnabled) UpdateColor(false); }

	public void UpdateColor(bool shouldBeEnabled)
	{
		Init();
		TweenColor.Begin(tweenTarget, 0f, shouldBeEnabled ? mColor : disabledColor);
	}

	/// <summary>
	/// Only presses recolour the target here; NGUI's UIButton also tweens to the hover colour on
	/// OnHover.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		Init();
		TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (UICamera.IsHighlighted(gameObject) ? hover : mColor));
	}
}
