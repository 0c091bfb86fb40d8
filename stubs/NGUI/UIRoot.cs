// Replacement for NGUI 2.x UIRoot: scales the UI so that the screen is manualHeight units tall; also
// broadcasts messages to every UI tree.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	static public List<UIRoot> list = new List<UIRoot>();

	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight { get { return Mathf.Max(2, manualHeight); } }

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Update()
	{
		float size = 2f / activeHeight;
		transform.localScale = new Vector3(size, size, size);
	}

	static public void Broadcast(string funcName, object param)
	{
		list.RemoveAll(r => r == null);
		foreach (UIRoot root in list.ToArray()) root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
	}
}
