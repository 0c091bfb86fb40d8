/*
 * Plays the scrolling ending sequence. On enable it wires the next and skip buttons, sizes the
 * clipped panel to the UI root's manual height, and aims the scroller tween at a target derived
 * from openingHeight. Each frame it recomputes that target, and Escape skips the scroll and then
 * blocks Escape for half a second. A skip works only after EnableSkip has been called: it stops
 * the tween, snaps the scroller to its end and shows the next button, which continues to the next
 * scene.
 */
using ex2D.Detail;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndingEventListener : MonoBehaviour
{

	[SerializeField]
	private UIButtonEventDispatcher nextButton;

	private bool isPaused;

	private bool canSkip;
        	
	[SerializeField]
	private UIButtonEventDispatcher skipButton;

	[SerializeField]
	private float openingHeight = 2080.0f;

	[SerializeField]
	private TweenPosition scroller;

	[SerializeField]
	private UIPanel clippedPanel;

	private bool canUseBackButton = true;

	void Start(){
	}
    
    public void OnEnable(){
        if (this.nextButton != null){
            this.nextButton.ClickHandler += new UIButtonEventDispatcher.EventHandler(this.OnClickNext);
        }
        if (this.skipButton != null){
            this.skipButton.PressHandler += new UIButtonEventDispatcher.EventHandler(this.OnClickSkip);
        }

		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(base.gameObject);
		Vector4 clipRange = clippedPanel.clipRange;
		// The clip height equals the root's manual height, and its centre sits half that height
		// below the origin. For example, a manualHeight of 720 gives w 720 and y -360, with the
		// halving done in integers.
		clipRange.w = uiRoot.manualHeight;
		clipRange.y = (uiRoot.manualHeight / 2) * -1;

		clippedPanel.clipRange = clipRange;
		// Target y is openingHeight times the scroller's y scale, minus twice this object's local
		// y. With 2080, a scale of 1 and a local y of 100, the target is 1880.
		this.scroller.to = new Vector3(this.scroller.transform.localPosition.x, this.openingHeight * this.scroller.transform.localScale.y - this.transform.localPosition.y * 2, 0);

    }

	private void Update(){
		// Escape is handled only if the popup manager did not consume it and the half-second block
		// from the last press has ended.
		if (Input.GetKeyDown (KeyCode.Escape) && this.canUseBackButton && !Manager.PopupManager.HandleBackButtonDown ()) {
			this.SkipAnimation ();
			base.StartCoroutine (this.BlockBackButton (0.5f));
		}

		// This is recomputed every frame so the target follows scale or position changes made
		// after OnEnable.
		this.scroller.to = new Vector3(this.scroller.transform.localPosition.x, this.openingHeight * this.scroller.transform.localScale.y - this.transform.localPosition.y * 2, 0);
	}

	private IEnumerator BlockBackButton(float second){
		this.canUseBackButton = false;
		yield return new WaitForSeconds (second);
		this.canUseBackButton = true;
		yield break;
	}

    public void EnableSkip(){
        this.canSkip = true;
    }

    public void DisableSkip(){
        this.canSkip = false;
    }

    public void OnClickNext(GameObject sender){
		Manager.SceneManager.OnClickContinue();
    }

    public void OnClickSkip(GameObject sender){
        if (this.canSkip){
            this.scroller.enabled = false;
        }
        this.SkipAnimation();
    }

    /// <summary>
    /// While canSkip is false this does nothing, so presses on skip and Escape before EnableSkip
    /// are ignored.
    /// </summary>
    public void SkipAnimation(){
        if (this.canSkip){
			this.isPaused = true;
            this.scroller.enabled = false;
            this.scroller.transform.localPosition = this.scroller.to;
            this.nextButton.gameObject.SetActive(true);
        }
    }
}
