// Replacement for NGUI 2.x NGUITools: helpers to add children, find components in parents,
// get/set active state, name an object's hierarchy and measure widget bounds.
using System.Collections.Generic;
using UnityEngine;

static public class NGUITools
{
	static public GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	static public T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	static public bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	static public void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	static public string GetHierarchy(GameObject obj)
	{
		if (obj == null) return "";
		string path = obj.name;
		for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return "\"" + path + "\"";
	}

	// The children of t, the inactive ones left out if asked, sorted by name if asked.
	static public List<Transform> GetChildren(Transform t, bool activeOnly, bool sortByName)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in t)
			if (!activeOnly || GetActive(child.gameObject)) list.Add(child);
		if (sortByName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	// Bounds of the widgets under t in t's local space, multiplied by t's scale (a widget spans its
	// own 1x1 rectangle placed by its pivot).
	static public Rect CalculateRelativeWidgetBounds(Transform t)
	{
		UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Rect(0f, 0f, 0f, 0f);
		Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
		foreach (UIWidget w in widgets)
		{
			Vector2 po = w.pivotOffset;
			Transform wt = w.cachedTransform;
			for (int i = 0; i < 4; ++i)
			{
				Vector3 corner = new Vector3((i & 1) - po.x, po.y - (i >> 1), 0f);
				Vector3 p = t.InverseTransformPoint(wt.TransformPoint(corner));
				min = Vector2.Min(min, new Vector2(p.x, p.y));
				max = Vector2.Max(max, new Vector2(p.x, p.y));
			}
		}
		Vector3 s = t.localScale;
		return Rect.MinMaxRect(min.x * s.x, min.y * s.y, max.x * s.x, max.y * s.y);
	}
}
