/*
 * Slides an item panel, and an optional button, in and out. TriggerItemPanel flips isShowing and
 * plays the tweens. FinishTweenItemPanel must be called when the tween ends: it swaps each tween's
 * from and to so the next trigger plays the reverse motion, then reports the new state through
 * onPanelTrigger.
 */
using UnityEngine;

public class ItemPanel : MonoBehaviour {
	public UIEventListener.BoolDelegate onPanelTrigger;

	public TweenPosition panelTweenPosition;
	public TweenPosition buttonTweenPosition;

	public UIButtonEventDispatcher switchButton;

	private bool finishShow = true;
	public bool isShowing;
	public bool disableButton;

	public void OnEnable(){
		if(switchButton) {
			this.switchButton.ClickHandler += new UIButtonEventDispatcher.EventHandler(this.HandleSwitchButtonClickHandler);
		}
	}

	private void HandleSwitchButtonClickHandler(GameObject sender){
		this.TriggerItemPanel();
	}
	public void TriggerItemPanel () {
		// Triggers are dropped while a slide is in progress or while disableButton is set.
		if(!this.finishShow || this.disableButton) return;
		Manager.Audio.SoundControl.PlayCommonSFX (SoundControl.CommonSFX.Button02);
		this.isShowing = !this.isShowing;
		this.finishShow = false;
		this.panelTweenPosition.Reset();
		this.panelTweenPosition.enabled = true;
		
		if(buttonTweenPosition){
			buttonTweenPosition.Reset();
			buttonTweenPosition.enabled = true;
		}
	}

	public void FinishTweenItemPanel(){
		this.finishShow = true;	
		
		// Swapping from and to reverses the next run. For example, a slide from A to B is followed
		// by one from B to A.
		Vector3 from = this.panelTweenPosition.to;
		this.panelTweenPosition.to = this.panelTweenPosition.from;
		this.panelTweenPosition.from = from;
		this.panelTweenPosition.enabled = false;
		
		if(buttonTweenPosition){
			from = this.buttonTweenPosition.to;
			this.buttonTweenPosition.to = this.buttonTweenPosition.from;
			this.buttonTweenPosition.from = from;
			buttonTweenPosition.enabled = false;
		}
		
		if(onPanelTrigger != null){
			this.onPanelTrigger(this.gameObject, this.isShowing);
		}
	}
	
}
