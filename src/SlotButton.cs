/*
 * A button that shows a definition's icon with a cancel mark, or a blank icon when it has no
 * definition. Pressing it down reports to pressHandler, then resets the button to blank and clears
 * Def.
 */
using UnityEngine;

public class SlotButton : MonoBehaviour {
	public UIImageButton button;
	public UISprite cancel;

	public delegate void PressHandler (SlotButton slotButton);
	public PressHandler pressHandler; 

	private Definition def;
	public Definition Def {
		get { return def; }
		set { def = value; }
	}
	private string BLANK_ICON_NAME = "popup_select_blankicon";

	public void SetupButton(Configuration config, string key) {
		def = config.GetDefinitionByInternalKey (key);
		SetupButton (def);
	}
	
	public void SetupButton(Definition def) {
		this.def = def;
		if (def == null) {
			button.normalSprite = BLANK_ICON_NAME;
			cancel.enabled= false;
		} else {
			button.normalSprite = def.GetAttributeValue("icon");
			cancel.enabled = true;
		}
		// The hover, pressed and target sprites all copy the normal sprite, so the button looks
		// the same in every state.
		button.hoverSprite = button.normalSprite;
		button.pressedSprite = button.normalSprite;
		button.target.spriteName = button.normalSprite;
		button.target.MakePixelPerfect ();
	}

	// will automactically be called, parameter means OnPress or OnRelease
	public void OnPress(bool isPressed) {
		if (!isPressed) // click on button
			return;

		Debug.Log (this + " pressed , empty this slot");

		// The handler runs before def is cleared, so it can still read the pressed button's Def.
		if (pressHandler != null) {  // empty slot controller
			pressHandler(this);
		}
		
		button.normalSprite = BLANK_ICON_NAME;
		cancel.enabled = false;
		button.hoverSprite = button.normalSprite;
		button.pressedSprite = button.normalSprite;
		button.target.spriteName = button.normalSprite;
		button.target.MakePixelPerfect ();
		
		def = null;
	}
	
}
