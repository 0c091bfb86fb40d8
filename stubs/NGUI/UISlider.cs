// Replacement for NGUI 2.x UISlider: a 0..1 value (optionally snapped to steps) shown by the foreground's
// scale or fill; a change is sent to eventReceiver.functionName and onValueChange.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public Transform foreground;
	public Transform thumb;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;
	public OnValueChange onValueChange;
	[SerializeField] float rawValue = 1f;
	[SerializeField] Vector2 fullSize = Vector2.zero;

	public float sliderValue
	{
		get
		{
			float val = rawValue;
			if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return val;
		}
		set { Set(value, false); }
	}

	void Start() { Set(rawValue, true); }

	void Set(float input, bool force)
	{
		float before = sliderValue;
		rawValue = Mathf.Clamp01(input);
		float after = sliderValue;
		if (!force && before == after) return;
		UpdateVisuals(after);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
		}
		if (onValueChange != null) onValueChange(after);
	}

	/// <summary>
	/// Only a horizontal fill or scale is drawn here, and the stub takes no drag or key input,
	/// unlike NGUI's slider.
	/// </summary>
	void UpdateVisuals(float val)
	{
		if (foreground == null) return;
		UIFilledSprite filled = foreground.GetComponent<UIFilledSprite>();
		if (filled != null) { filled.fillAmount = val; return; }
		if (fullSize == Vector2.zero) fullSize = new Vector2(foreground.localScale.x, foreground.localScale.y);
		Vector3 s = foreground.localScale;
		foreground.localScale = new Vector3(fullSize.x * val, s.y, s.z);
		if (thumb != null)
		{
			Vector3 p = foreground.localPosition;
			thumb.localPosition = new Vector3(p.x + fullSize.x * val, thumb.localPosition.y, thumb.localPosition.z);
		}
	}
}
