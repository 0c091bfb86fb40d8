/*
 * Keeps panels registered by name and a stack of the names shown. Each shown panel is placed at z
 * = -5 × stack depth, and one shared screen plane clone is set 0.5 further along z, between the
 * top panel and the one below. CloseLastPanel pops the top panel, then repositions and re-shows
 * the new top, and hides the plane once the stack is empty. The plane clone also carries the
 * TweenAlpha used for fades and survives scene loads. Awake must run first, because it creates the
 * registry, the stack and the clone.
 */
using UnityEngine;
using System.Collections.Generic;

///<summary>
/// Panel Manager
///</summary>
public class PanelManager : MonoBehaviour 
{
	/// <summary>
	/// Depth step on z between stacked panels.
	/// </summary>
	private const  int panelDiff = 5;
	private Dictionary<string, UIPanelGroup> panelGroup;
	private List<string> panelSequence;
	public GameObject screenPlane;
	private GameObject screenPlaneClone;
	public GameObject ScreenPlaneClone
	{
		get { return screenPlaneClone; } 
		set { screenPlaneClone = value; } 
	}
	private TweenAlpha tweenAlpha;
	
	[SerializeField]
	bool checkResolution;
	private bool showPlane;
	
	public void Awake()
	{
		panelGroup = new Dictionary<string, UIPanelGroup>();
		panelSequence = new List<string>();
		
		screenPlaneClone = (GameObject)Object.Instantiate(screenPlane);
		screenPlaneClone.name = screenPlane.name;
		tweenAlpha = screenPlaneClone.GetComponentInChildren<TweenAlpha>();
		
		// Runs after the clone exists, so it starts hidden at the origin with an empty stack.
		ResetPanelManager();
		
		DontDestroyOnLoad(screenPlaneClone);
	}
	
	///<summary>
	/// Add a Panel to Panel Manager
	///</summary>
	public void AddPanel(string name, UIPanelGroup panelGroup)
	{
		// Registering a name again replaces the earlier group.
		if(!this.panelGroup.ContainsKey(name))
		{
			this.panelGroup.Add( name, panelGroup );
		}
		else
		{
			this.panelGroup[name] = panelGroup;
		}
	}
	
	///<summary>
	/// Show a panel
	///</summary>
	public void ShowPanel(string name)
	{
		// An unregistered name throws KeyNotFoundException. Showing a name twice pushes it twice.
		panelGroup[name].Show();
		panelSequence.Add(name);
		
		Vector3 tmppos = panelGroup[name].transform.localPosition;
		// For example, the third panel shown gets z = -15, and the plane goes 0.5 past that
		// panel's world z.
		tmppos.z = -panelDiff * panelSequence.Count;
		panelGroup[name].transform.localPosition = tmppos;
		
		tmppos = screenPlaneClone.transform.position;
		tmppos.z = panelGroup[name].transform.position.z + 0.5f;
		screenPlaneClone.transform.position = tmppos;
		
		screenPlaneClone.active = true;
	}
	
	///<summary>
	/// Close a Panel
	///</summary>
	public void ClosePanel(string name)
	{
		// Only hides the panel and leaves its name on the stack, so CloseLastPanel can still pop
		// it later.
		panelGroup[name].Hide();
	}
	
	///<summary>
	/// Close the last Panel
	///</summary>
	public void CloseLastPanel()
	{
		if(panelSequence.Count > 0)
		{
			panelGroup[panelSequence[panelSequence.Count - 1]].Hide();
			panelSequence.RemoveAt(panelSequence.Count-1);
		}
		if(panelSequence.Count > 0)
		{
			// For example, popping from depth 3 to depth 2 puts the new top back at z = -10.
			Vector3 tmppos = panelGroup[panelSequence[panelSequence.Count - 1]].transform.localPosition;
			tmppos.z = -panelDiff * panelSequence.Count;
			panelGroup[panelSequence[panelSequence.Count - 1]].transform.localPosition = tmppos;
			
			panelGroup[panelSequence[panelSequence.Count - 1]].Show();	
			
			tmppos = screenPlaneClone.transform.position;
			tmppos.z = panelGroup[panelSequence[panelSequence.Count - 1]].transform.position.z + 0.5f;
			screenPlaneClone.transform.position = tmppos;
			
			screenPlaneClone.active = true;
		}
		else
		{
			screenPlaneClone.active = false;
		}		
	}
	
	///<summary>
	/// Reset the manager
	///</summary>
	public void ResetPanelManager()
	{
		// Does nothing before Awake has created the clone.
		if(screenPlaneClone != null)
		{
			if(panelSequence != null)
			{
				panelSequence.Clear();
			}
			screenPlaneClone.transform.position = Vector3.zero;
			screenPlaneClone.SetActive(false);
		}
	}
	
	///<summary>
	/// Fade out
	///</summary>
	public void FadeOut(GameObject receiver, string function)
	{
		if(tweenAlpha)
		{
			// A fade-out requested while the tween is running is ignored, whereas FadeIn always
			// restarts the tween.
			if(!tweenAlpha.enabled)
			{
				screenPlaneClone.SetActive(true);
				tweenAlpha.from = 1.0f;
				tweenAlpha.to = 0.0f;
				tweenAlpha.eventReceiver = receiver;
				// When the tween finishes, it calls the named method on the receiver.
				tweenAlpha.callWhenFinished = function;
				tweenAlpha.Reset();
				
				tweenAlpha.enabled=true;
			}
		}
	}
	
	///<summary>
	/// Fade in
	///</summary>
	public void FadeIn(GameObject receiver, string function)
	{
		if(tweenAlpha)
		{
			screenPlaneClone.SetActive(true);
			tweenAlpha.from = 0.0f;
			tweenAlpha.to = 1.0f;
			tweenAlpha.eventReceiver = receiver;
			tweenAlpha.callWhenFinished = function;
			tweenAlpha.Reset();
			tweenAlpha.enabled=true;
		}
	}
	
	Vector2 size = new Vector2(1280f, 720f);
	public void OnGui2()
	{
		// A click anywhere in the current size rectangle clears showPlane. While it is false, the
		// two overlapping buttons switch size between 1024x768 and 1280x720.
		if(GUI.Button(new Rect(0, 0, size.x, size.y), string.Empty))
		{
			if(showPlane)
			{
				showPlane = false;	
			}
		}
		if(!showPlane)
		{
			if(GUI.Button(new Rect(0, 0, 200f, 80f), "1024x768"))
			{
				size = new Vector2(1024f, 768f);
			}
			
			if(GUI.Button(new Rect(0, 0, 200f, 80f), "1280x720"))
			{
				size = new Vector2(1280f, 720f);
			}
		}
	}
}
