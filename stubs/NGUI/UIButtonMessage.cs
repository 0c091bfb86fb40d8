// Replacement for NGUI 2.x UIButtonMessage: on a click, sends functionName to target (the button itself when
// none is set), with the button as the argument, not requiring a receiver.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	/// <summary>
	/// Click only; NGUI's UIButtonMessage also offers other triggers.
	/// </summary>
	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
