/*
 * Keeps the NGUI root's height and the main camera's orthographic size matched to the screen's
 * aspect ratio for a fixed design width. It recomputes both in Awake and whenever Update sees the
 * screen size change.
 */
using UnityEngine;

public class AutoHeight : MonoBehaviour {
	
	private int previousHeight;
	private int previousWidth;
	
	[SerializeField]
	private int mManualWidth = 720;
	
	
	void Awake() 
	{
		RefreshManualHeight();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Storing the last size in RefreshManualHeight means the recomputation runs only on frames
		// where the size has changed.
		if (Screen.height != previousHeight || Screen.width != previousWidth)
		{
			RefreshManualHeight();
		}
	}

	
	public void RefreshManualHeight()
	{
		previousHeight = Screen.height;
		previousWidth = Screen.width;
		
		UIRoot uiRoot = GetComponent<UIRoot>();
		if (uiRoot != null)
		{
			// This is integer arithmetic: a 1920×1080 landscape screen with the default width of
			// 720 gives 1080 × 720 / 1920 = 405.
			uiRoot.manualHeight = Screen.height * mManualWidth / Screen.width;
			// Making the minimum and maximum equal to the manual height pins the root to that
			// height.
			uiRoot.minimumHeight = uiRoot.manualHeight;
			uiRoot.maximumHeight = uiRoot.manualHeight;
		}
		
		Camera cam = Camera.mainCamera;
		if (cam != null)
		{
			// The orthographic size is half the height and is truncated as an integer, so 405 / 2
			// becomes 202.
			cam.orthographicSize = Screen.height * mManualWidth / Screen.width / 2;
		}
	}
	
	public static Vector2 GetMainGameViewSize()
	{
		// Uses reflection to look up the editor's GameView type by name and invoke its non-public
		// static size method. This relies on the UnityEditor assembly being loadable.
		System.Type T = System.Type.GetType("UnityEditor.GameView,UnityEditor");
		System.Reflection.MethodInfo GetSizeOfMainGameView = T.GetMethod("GetSizeOfMainGameView",System.Reflection.BindingFlags.NonPublic| System.Reflection.BindingFlags.Static);
		
		  return (Vector2)GetSizeOfMainGameView.Invoke(null,null);
	}
}
