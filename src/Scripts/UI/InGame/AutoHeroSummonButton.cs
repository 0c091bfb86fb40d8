/*
 * Summon button for an automatic hero, built on SummonButton. SetupButton takes the MP cost label
 * and the icon from a unit definition. OnClick asks the summon control for a hero and turns the
 * ready effect off when one comes back. LockButton hides the button and every decorative sprite,
 * and CoolDownButton restarts the cooldown timer from CoolDownTimerLimit.
 */
using UnityEngine;

public class AutoHeroSummonButton : SummonButton {

	[SerializeField]
	private UISprite bg;
	
	[SerializeField]
	private UISprite[] stickImage;

	private float coolDownTimerLimit;
	private float coolDownTimer;

	public readonly Color[] HERO_ICON_COLOR = new Color[]{
		new Color(225f / 255f, 26f / 255f, 0, 1f), 
		new Color(205f / 255f, 116f / 255f, 25f / 255f , 1f),
		new Color(0, 168f / 255f, 189f / 255f, 1f)};

	private Color[] HERO_ICON_TO_COLOR = new Color[]{
		new Color(255f / 255f, 29f / 255, 0, 1f), 
		new Color(255f / 255f, 137 / 255f, 17 / 255f , 1f),
		new Color(0, 149 / 255f, 251 / 255f, 1f)};
	private TweenColor tweenBGColor;

	public TweenColor TweenBGColor {
		get {
			return tweenBGColor;
		}
		set {
			tweenBGColor = value;
		}
	}
	
	public float CoolDownTimerLimit {
		get{
			return this.coolDownTimerLimit; 
		}
		set{
			this.coolDownTimerLimit = value;
		}
	}
	
	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Disables the GameObject and then turns off the tween, the stick sprites, the background and
	/// the glow one by one. stickImage must not be null.
	/// </summary>
	public override void LockButton (){
		HideIcon ();
		this.gameObject.active = false;
		if (this.tweenBGColor != null) {
			this.tweenBGColor.enabled = false; 
		}
		
		for(int i = 0; i < this.stickImage.Length; i++){
			this.stickImage[i].enabled = false;
		}
		
		this.bg.enabled = false;
		
		this.glowBG.enabled = false;
	}

	public override void SetupButton (Definition unitDef){
		// The MP label is filled only when the definition carries a requireMP attribute.
		if(this.mpLabel != null && unitDef.AttributeMap["requireMP"] != null){
			this.mpLabel.text = unitDef.GetAttributeValue("requireMP");
		}
		// The on and off states use the same icon, so enabling or disabling the button does not
		// change its picture.
		this.buttonOnImageName = unitDef.GetAttributeValue("assiIcon");
		this.buttonOffImageName = unitDef.GetAttributeValue("assiIcon");
		// The key must be numeric from its third character onward, or int.Parse throws a
		// FormatException.
		int index = int.Parse(unitDef.Key.Substring(2));
	}

	public void OnClick(){
		if(this.enabled && this.summonControl != null){
			// A null result means nothing was summoned, so the ready effect stays as it was.
			GameObject hero = this.summonControl.PressedSummonButton(this.summonIndex, this.coolDownTimerIndex);
			if(hero != null){
				this.PlayReadyEffect(false);
			}
		}
	}

	public void CoolDownButton(object sender){

		// Sets the timer back to the full limit. The sender argument is ignored.
		this.coolDownTimer = this.coolDownTimerLimit;
	}

	public override void DisableButton (bool disable){
		base.DisableButton (disable);
	}
}
