// Replacement for NGUI 2.x UIPanel: the widget container with its clipping rectangle.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// Only stores the range; NGUI's panel also clips its widgets with it.
	/// </summary>
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}
