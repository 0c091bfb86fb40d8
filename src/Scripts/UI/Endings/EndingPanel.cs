/*
 * Runs the final ending screen as a tap-driven sequence, counted by tapCount. The first tap, or
 * the pan tween finishing through EndTween, stops the pan at its end position. It also fades the
 * first overlay to 0.3 and every other fade target to full alpha, and turns the two message labels
 * on at zero alpha. The second tap swaps in the second message, and any later tap continues to the
 * next scene. On start it loads the localized title and first message into the hidden labels and
 * clears the profile's IsGameEnded flag.
 */
using ex2D.Detail;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EndingPanel : MonoBehaviour
{

	private int tapCount = 0;

	[SerializeField]
	private UILabel[] messageLabel;

	[SerializeField]
	private TweenPosition panScreen;

	[SerializeField]
	private Transform panTransfrom;

	[SerializeField]
	private UISprite fadeoutSprite;

	[SerializeField]
	private TweenAlpha[] fadeAlpha;

	[SerializeField]
	private UIButtonEventDispatcher buttonEventDispatchers;

	private bool canUseBackButton = true;

	public void Start(){
		// messageLabel must hold at least two labels, because indices 0 and 1 are used here and in
		// ProcessTap.
		if (this.messageLabel != null) {
			Localization localization = Localization.instance;
			this.messageLabel [0].text = localization.Get ("txt_EndGameTitle");
			this.messageLabel [1].text = localization.Get ("txt_EndGameMsg1");
			this.messageLabel [0].enabled = false;
			this.messageLabel [1].enabled = false;
		}
		Manager.UserProfileManager.GetSelectedProfile ().IsGameEnded = false;
    }

    public void OnEnable(){
		if (this.buttonEventDispatchers != null) {
			this.buttonEventDispatchers.ClickHandler += new UIButtonEventDispatcher.EventHandler(this.HandleButtonClick);			
		}
    }

	public void OnUpdate(){
		// Escape skips straight to the next scene and then blocks Escape for half a second.
		if (Input.GetKeyDown (KeyCode.Escape) && this.canUseBackButton && !Manager.PopupManager.HandleBackButtonDown ()) {
			Manager.SceneManager.OnClickContinue ();
			base.StopCoroutine ("BlockBackButton");
			base.StartCoroutine (this.BlockBackButton (0.5f));
		}
	}

	private IEnumerator BlockBackButton(float second){
		this.canUseBackButton = false;
		yield return new WaitForSeconds (second);
		this.canUseBackButton = true;
		yield break;
	}

	private void HandleButtonClick(GameObject sender){
		if (sender == this.buttonEventDispatchers.gameObject) {
			ProcessTap ();
		}
	}

	/// <summary>
	/// Each call advances tapCount. Count 1 reveals the text, count 2 swaps the message, and 3 or
	/// more leaves the scene.
	/// </summary>
	private void ProcessTap(){
	
		this.tapCount ++;
		Debug.Log (this.tapCount);
		if (this.tapCount == 1) {
            this.panScreen.enabled = false;
			// The pan tween is disabled before the transform is snapped to its end, so it cannot
			// move the transform again afterwards.
			this.panTransfrom.localPosition = panScreen.to;
            this.fadeAlpha[0].Reset();
            this.fadeoutSprite.alpha = 0;
			// The first fade tween only dims to 0.3, while the loop below brings the remaining
			// tweens fully to 1. fadeAlpha therefore needs at least one element.
			this.fadeAlpha[0].from = 0;
			this.fadeAlpha[0].to = 0.3f;
			this.fadeAlpha [0].delay = 0;
			this.fadeAlpha [0].duration = 0.5f;
			
            this.fadeAlpha[0].Play(true);
			for(int i = 1; i < fadeAlpha.Length; i++){
				this.fadeAlpha [i].Reset ();
				this.fadeAlpha [i].from = 0;
				this.fadeAlpha [i].to = 1f;
				this.fadeAlpha [i].delay = 0;
				this.fadeAlpha [i].duration = 0.5f;
				this.fadeAlpha [i].Play (true);
			}
			if (messageLabel != null) {
				this.messageLabel [0].enabled = true;
				this.messageLabel [0].alpha = 0;
				this.messageLabel [1].enabled = true;
				this.messageLabel [1].alpha = 0;
			}

		} else if (this.tapCount == 2) {
            this.messageLabel[1].text = Localization.instance.Get("txt_EndGameMsg2");
        } 
		else {
			Manager.SceneManager.OnClickContinue ();		
		}
	}

	/// <summary>
	/// The pan finishing counts as the first tap, so the reveal happens either way and a later tap
	/// moves to the second message.
	/// </summary>
	public void EndTween(){
		Debug.Log ("end pan");
		ProcessTap ();
	}


}
