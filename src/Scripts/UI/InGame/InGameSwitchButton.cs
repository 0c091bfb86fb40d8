/*
 * Swaps the skills and summon button groups between a front and a back position on click. Two
 * position tweens run in opposite directions, and showingSkills records which group is in front.
 * Clicks are ignored while either tween is still running or while disableSwitch is set. At start
 * the switch panel base is stretched to the screen's aspect width.
 */
using UnityEngine;
using ex2D;
using ex2D.Detail;

public class InGameSwitchButton:MonoBehaviour{

	[SerializeField]
	private TweenPosition skillsTween;

	[SerializeField]
	private TweenPosition summonTween;

	[SerializeField]
	private UISprite switchPanelBase;

	private UIImageButton switchButton;

	private bool showingSkills = true;
	public bool disableSwitch;

	[SerializeField]
	private Vector3 BUTTON_FRONT_POS = new Vector3(90f,80f, -2f);
	[SerializeField]
	private Vector3 BUTTON_BACK_POS = new Vector3(110f,60f, 0f);

	private void Start(){

		// Integer math: 1920 by 1080 gives 1920 * 720 / 1080 - 400 = 880 units wide.
		this.switchPanelBase.cachedTransform.localScale = new Vector3(Screen.width * 720 / Screen.height - 400 , 46f, 1f);
		
		this.switchButton = this.GetComponent <UIImageButton> ();

		this.skillsTween.eventReceiver = this.gameObject;
		// The skills tween's end callback is set to HandleButtonSwitchEnd.
		this.skillsTween.callWhenFinished = "HandleButtonSwitchEnd";

	}

	private void OnClick(){
		if(this.skillsTween.enabled || this.summonTween.enabled || disableSwitch)
			return;

		this.Switch ();
	}

	/// <summary>
	/// Switch can be called directly, which skips the busy and disableSwitch checks made in
	/// OnClick.
	/// </summary>
	public void Switch(){
		if(this.showingSkills){
			this.skillsTween.from = BUTTON_FRONT_POS;
			this.skillsTween.to = BUTTON_BACK_POS;
			this.summonTween.from = BUTTON_BACK_POS;
			this.summonTween.to = BUTTON_FRONT_POS;
		} else {			
			this.skillsTween.from = BUTTON_BACK_POS;
			this.skillsTween.to = BUTTON_FRONT_POS;		
			this.summonTween.from = BUTTON_FRONT_POS;
			this.summonTween.to = BUTTON_BACK_POS;
		}
		// Resetting both tweens restarts them from their new from values. Enabling them then plays
		// the swap.
		this.skillsTween.Reset ();
		this.summonTween.Reset ();
		this.skillsTween.enabled = true;
		this.summonTween.enabled = true;
		this.showingSkills = !this.showingSkills;
	}



	private void HandleButtonSwitchEnd(){
	}
}
