/*
 * Shows the player's MP on a bar and the MP level, and lets a click spend MP to raise the MP
 * level. Each frame scales the bar to the PlayerMP to capacity ratio. Whenever PlayerMP crosses
 * the upgrade cost, it fades a ready glow in or out, and a finished fade-in switches to a looping
 * pulse. A level-up marker sits on the bar at the cost position and is moved on every generator
 * level-up. It is hidden at the top level. A click upgrades only when AllowPass is set, MP covers
 * the cost and the mode is PVE or FakePVP. It then plays a sound, updates the level text and
 * raises mpLevelUpHandler.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIButtonEventDispatcher))]
public class MPButton : MonoBehaviour {
	public event GameDelegate.VoidDelegate mpLevelUpHandler;
	[SerializeField]
	private UISprite mpBar;
	[SerializeField]
	private UISprite[] blueBar;
	[SerializeField]
	private UISprite readyGlow;
	private TweenAlpha readyGlowTweenAlpha;
	private bool isEnoughToUpgrade;
	[SerializeField]
	private UILabel mpText;
	[SerializeField]
	private UILabel mpLvText;
	private MPGenerator mpGenerator;
	private UISlicedSprite background;
	private bool allowPass;
	public bool AllowPass {
		get {
			return allowPass;
		}
		set {
			allowPass = value;
		}
	}

	[SerializeField]
	private Transform mpLevelIndicator;
	private float mpLevelIndicatorStartX;

	/// <summary>
	/// Only the last width, 217, is used for the bar and the marker.
	/// </summary>
	private int[] mpBarMaxWidth = new int[]{89, 134, 179, 217};

	public void Start () {
		this.mpGenerator = GameObject.Find("GameCore").GetComponent<MPGenerator>();
		this.mpGenerator.mpLevelUpHandler += new GameDelegate.VoidDelegate(this.HandleMpLevelUp);
		UIButtonEventDispatcher dispatcher = GetComponent<UIButtonEventDispatcher>();
		dispatcher.ClickHandler += new UIButtonEventDispatcher.EventHandler(this.OnReleaseMPButton);
		if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE){
			// For PVE the label first shows the profile's MP level and is then overwritten with
			// the generator's current level plus one.
			this.UpdateMPColor(Manager.UserProfileManager.GetSelectedProfile().MPLevel - 1);
			this.mpLvText.text = "Lv " + (this.mpGenerator.CurrentMPLevel + 1);
		} else {
			this.UpdateMPColor(0);
			this.mpLvText.text = "Lv 1";
		}
		
		this.readyGlowTweenAlpha = this.readyGlow.GetComponent<TweenAlpha>();
		this.mpLevelIndicatorStartX = this.mpLevelIndicator.localPosition.x;
		
		this.UpdateLevelUpIndicator();
	}
	
	public void Update () {
		// Width is 217 times the MP to capacity ratio, with a floor of 0.01. For example, 50 of
		// 100 MP gives 108.5.
		float barWidth = Mathf.Max(0.01f, this.mpBarMaxWidth[3] * (float)(MPGenerator.PlayerMP / this.mpGenerator.Capacity));
		this.mpBar.transform.localScale = new Vector3(barWidth, this.mpBar.transform.localScale.y, this.mpBar.transform.localScale.z);
		// The floored MP is shown with no decimals.
		mpText.text = Mathf.Floor(MPGenerator.PlayerMP).ToString("0.");

		// isEnoughToUpgrade makes each direction fire once per crossing, so the glow is not
		// restarted every frame.
		if(MPGenerator.PlayerMP >= this.mpGenerator.RequireMP && !this.mpGenerator.IsMaxMPLevel() && !this.isEnoughToUpgrade) {
			this.StartLevelUpAnimation(true);
		} else 		if(MPGenerator.PlayerMP < this.mpGenerator.RequireMP && this.isEnoughToUpgrade) {
			this.StartLevelUpAnimation(false);
		}
	}

	private void HandleMpLevelUp(){
		this.UpdateLevelUpIndicator();
	}
	
	private void UpdateLevelUpIndicator(){
		if(!this.mpGenerator.IsMaxMPLevel()){
			// The marker sits at the same fraction of the bar as the upgrade cost. A cost of 40 of
			// 100 puts it 86.8 units right of its start.
			this.mpLevelIndicator.localPosition = new Vector3 ((float)(this.mpLevelIndicatorStartX + this.mpBarMaxWidth [3] * this.mpGenerator.RequireMP / this.mpGenerator.Capacity), this.mpLevelIndicator.localPosition.y, this.mpLevelIndicator.localPosition.z);
		} else {
			this.mpLevelIndicator.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Clearing callWhenFinished on fade-out stops a pending fade-in from starting the loop after
	/// the glow should be gone.
	/// </summary>
	private void StartLevelUpAnimation(bool trigger){

		this.isEnoughToUpgrade = trigger;
		this.readyGlow.enabled = true;
		
		if(trigger){
			this.readyGlowTweenAlpha.from = 0.0f;
			this.readyGlowTweenAlpha.to = 1.0f;
			this.readyGlowTweenAlpha.style = UITweener.Style.Once;
			this.readyGlowTweenAlpha.duration = 0.5f;
			this.readyGlowTweenAlpha.eventReceiver = this.gameObject;
			this.readyGlowTweenAlpha.callWhenFinished = "LoopLevelUpGlowEffect"; 
		} else {
			this.readyGlowTweenAlpha.from = 1.0f;
			this.readyGlowTweenAlpha.to = 0.0f;
			this.readyGlowTweenAlpha.duration = 0.5f;
			this.readyGlowTweenAlpha.style = UITweener.Style.Once;
			this.readyGlowTweenAlpha.callWhenFinished = string.Empty; 
		}
		
		this.readyGlowTweenAlpha.Reset ();
		this.readyGlowTweenAlpha.enabled = true;
		
	}
	/// <summary>
	/// Called when the 0.5 second fade-in ends. It replaces the one-shot fade with a one-second
	/// ping-pong that runs until StartLevelUpAnimation(false).
	/// </summary>
	public void LoopLevelUpGlowEffect(){
		this.readyGlowTweenAlpha.from = 1.0f;
		this.readyGlowTweenAlpha.to = 0.0f;
		this.readyGlowTweenAlpha.duration = 1.0f;
		this.readyGlowTweenAlpha.style = UITweener.Style.PingPong;
		this.readyGlowTweenAlpha.callWhenFinished = string.Empty; 
		this.readyGlowTweenAlpha.Reset ();
		this.readyGlowTweenAlpha.enabled = true;
	}
	
	private void UpdateSpriteAlpha (float value) {
	}
	
	public void UpdateMPColor(int level){
		this.mpLvText.text = "Lv " + (level + 1);
	}
	
	public void OnReleaseMPButton(GameObject sender){
		if(!AllowPass)
			return;
		Debug.Log("OnClick mpBar");
	    if (MPGenerator.PlayerMP >= this.mpGenerator.RequireMP) {
	        switch (Manager.UserProfileManager.GetSelectedProfile().GameMode)
	        {
	            case GamePlayMode.PVE:
	            case GamePlayMode.FakePVP:
					// If UpgradeMPGenerator returns false, nothing else happens: no sound, no
					// label change and no event.
					if (this.mpGenerator.UpgradeMPGenerator()) {
	                    Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.MPLevelUp, false);
	                    this.StartLevelUpAnimation(false);
	                    this.UpdateMPColor(this.mpGenerator.CurrentMPLevel);
						if(this.mpLevelUpHandler != null){
							this.mpLevelUpHandler();
						}
					}
	                break;
	        }
		}
	}

	public void HandleResponseUpgradeMP(byte eventCode, Hashtable evData){
	}
}
