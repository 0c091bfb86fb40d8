using UnityEngine;

/// <summary>
/// Turns NGUI's UICamera messages into C# events, passing this GameObject as sender. Nothing fires
/// while the component is disabled.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button Event Dispatcher")]
public class UIButtonEventDispatcher : MonoBehaviour
{
	public delegate void EventHandler(GameObject sender);

	/// <summary>
	/// Event triggered on click.
	/// </summary>
	public event EventHandler ClickHandler;

	/// <summary>
	/// Event triggered when mouse enters this game object.
	/// </summary>
	public event EventHandler MouseOverHandler;

	/// <summary>
	/// Event triggered when mouse leaves this game object.
	/// </summary>
	public event EventHandler MouseOutHandler;

	/// <summary>
	/// Event triggered when pressed down.
	/// </summary>
	public event EventHandler PressHandler;

	/// <summary>
	/// Event triggered when released.
	/// </summary>
	public event EventHandler ReleaseHandler;

	/// <summary>
	/// Event triggered when double-clicked.
	/// </summary>
	public event EventHandler DoubleClickHandler;

	#region Not edited
	bool mStarted = false;
	bool mHighlighted = false;
	
	void Start()
	{
		mStarted = true;
	}
	
	void OnEnable()
	{
		// Re-sends the hover state only after Start has run and the object was highlighted when
		// disabled. This way a pointer that left during the disable still raises MouseOutHandler.
		if (mStarted && mHighlighted)
		{
			OnHover(UICamera.IsHighlighted(gameObject));
		}
	}
	
	void OnHover(bool isOver)
	{
		if (enabled)
		{
			if (isOver)
			{
				if (MouseOverHandler != null) MouseOverHandler(gameObject);
			}
			else
			{
				if (MouseOutHandler != null) MouseOutHandler(gameObject);
			}
				
			// Updated only while enabled, so it keeps the last state seen before disabling.
			mHighlighted = isOver;
		}
	}
	
	void OnPress(bool isPressed)
	{
		if (enabled)
		{
			if (isPressed)
			{
				if (PressHandler != null) PressHandler(gameObject);
			}
			else if (ReleaseHandler != null) ReleaseHandler(gameObject);
		}
	}
	
	void OnClick()
	{
		if (enabled && ClickHandler != null)
			ClickHandler(gameObject);
	}

	void OnDoubleClick()
	{
		if (enabled && DoubleClickHandler != null)
			DoubleClickHandler(gameObject);
	}
	#endregion
}
