// Replacement for NGUI 2.x UIImageButton: swaps the target sprite between normal, hover, pressed and
// disabled sprite names.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	public bool isEnabled
	{
		get { Collider col = collider; return col == null || col.enabled; }
		set
		{
			Collider col = collider;
			if (col != null && col.enabled != value) col.enabled = value;
			UpdateImage();
		}
	}

	void Awake() { if (target == null) target = GetComponentInChildren<UISprite>(); }

	void OnEnable() { UpdateImage(); }

	void UpdateImage()
	{
		if (target == null) return;
		if (!isEnabled && !string.IsNullOrEmpty(disabledSprite)) SetSprite(disabledSprite);
		else SetSprite(UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite);
	}

	void SetSprite(string sprite)
	{
		if (target == null || string.IsNullOrEmpty(sprite)) return;
		target.spriteName = sprite;
		target.MakePixelPerfect();
	}

	/// <summary>
	/// This stub has no OnHover handler, so unlike NGUI's button the hover sprite is picked only
	/// when UpdateImage runs.
	/// </summary>
	void OnPress(bool pressed)
	{
		if (!enabled || !isEnabled) return;
		if (pressed) SetSprite(pressedSprite);
		else UpdateImage();
	}
}
