// Replacement for NGUI 2.x UIDraggablePanel and UIDragPanelContents: a clipped panel whose contents are
// moved (MoveRelative/MoveAbsolute) and put back by ResetPosition.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	UIPanel mPanel;
	bool mInit = false;
	Vector3 mStartPos;

	void Init()
	{
		if (mInit) return;
		mInit = true;
		mPanel = GetComponent<UIPanel>();
		mStartPos = transform.localPosition;
	}

	void Awake() { Init(); }

	// Moves the contents; the clip rectangle moves the other way so it stays over the same screen area.
	public void MoveRelative(Vector3 relative)
	{
		Init();
		transform.localPosition += relative;
		if (mPanel != null)
		{
			Vector4 cr = mPanel.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			mPanel.clipRange = cr;
		}
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = transform.InverseTransformPoint(absolute);
		Vector3 b = transform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	public void ResetPosition()
	{
		Init();
		MoveRelative(mStartPos - transform.localPosition);
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void Start()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}
}
