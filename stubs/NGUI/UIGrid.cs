// Replacement for NGUI 2.x UIGrid: Reposition lays the active children out in fixed-size cells,
// maxPerLine to a line (0 = one line), horizontally.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;

	bool mStarted = false;

	void Start() { mStarted = true; Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public void Reposition()
	{
		if (!mStarted) { repositionNow = true; return; }
		List<Transform> children = NGUITools.GetChildren(transform, hideInactive, sorted);
		int x = 0, y = 0;
		foreach (Transform t in children)
		{
			float z = t.localPosition.z;
			// Always horizontal here; NGUI's grid can also arrange vertically.
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}
