/*
 * Holds a glow sprite; its start, click and press handlers are empty.
 */
using UnityEngine;

public class LobbyButton : MonoBehaviour {
	
	public UISprite glow;
    // Use this for initialization
    public void Start () {
	
	}
	
	public void OnClick()
	{
	}
	
	public void OnPress(bool isPressed)
	{
		
	}
}
