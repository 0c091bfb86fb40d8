// Replacement for NGUI 2.x UICamera: the UI event state (current camera and touch, last hit, hovered
// and selected object) and Notify, which sends an event message to an object. Touches themselves are
// delivered by the host.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	static public Camera currentCamera;
	static public MouseOrTouch currentTouch = new MouseOrTouch();
	static public RaycastHit lastHit;
	static public GameObject hoveredObject;
	static GameObject mSel;

	static public GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			GameObject old = mSel;
			mSel = value;
			Notify(old, "OnSelect", false);
			Notify(mSel, "OnSelect", true);
		}
	}

	static public bool IsHighlighted(GameObject go) { return go != null && hoveredObject == go; }

	static public void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void Awake() { if (currentCamera == null) currentCamera = GetComponent<Camera>(); }
}
