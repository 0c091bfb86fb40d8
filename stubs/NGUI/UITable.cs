// Replacement for NGUI 2.x UITable: Reposition lays the active children out in rows of `columns`
// (0 = one row), each cell as large as its widgets' bounds plus padding.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	/// <summary>
	/// Only Down is defined here, while NGUI's table also lays rows out upwards.
	/// </summary>
	public enum Direction { Down }
	public delegate void OnReposition();

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	bool mStarted = false;

	void Start() { mStarted = true; Reposition(); }

	void LateUpdate()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public void Reposition()
	{
		if (!mStarted) { repositionNow = true; return; }
		List<Transform> children = NGUITools.GetChildren(transform, hideInactive, sorted);
		int cols = columns > 0 ? Mathf.Min(columns, Mathf.Max(1, children.Count)) : Mathf.Max(1, children.Count);
		int rows = (children.Count + cols - 1) / cols;
		Rect[] cell = new Rect[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < children.Count; ++i)
		{
			cell[i] = NGUITools.CalculateRelativeWidgetBounds(children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], cell[i].width);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], cell[i].height);
		}
		float xOffset = 0f, yOffset = 0f;
		for (int i = 0; i < children.Count; ++i)
		{
			Rect b = cell[i];
			Transform t = children[i];
			float x = xOffset + padding.x - b.xMin;
			float y = direction == Direction.Down ? -yOffset - padding.y - b.yMax : yOffset + padding.y - b.yMin;
			t.localPosition = new Vector3(x, y, t.localPosition.z);
			xOffset += colWidth[i % cols] + padding.x * 2f;
			if ((i + 1) % cols == 0) { xOffset = 0f; yOffset += rowHeight[i / cols] + padding.y * 2f; }
		}
		if (onReposition != null) onReposition();
	}
}
