/*
 * Draws a hero HP bar whose full width is fitted to the screen aspect at start. For the player,
 * the summoned hero's HP delegate is pointed at updateHeroHP. That method rescales the bar from a
 * 0 to 1 life fraction, plays a damage trail tween on losses, and shows alert sprites below
 * hpAlertPoint. A looping iTween value from 0.5 to 1 drives SetSpriteColor, which pulses the
 * alerts' alpha and scale while they are visible.
 */
using UnityEngine;

public class HeroLife : MonoBehaviour {
	
	[SerializeField]
	private UISprite lifeSprite;
	[SerializeField]
	private UILabel heroName;
	[SerializeField]
	private UISprite[] lifeAlertSprite;
	[SerializeField]
	private UISprite lifeEffect;
	[SerializeField]
	private UISprite lifeBG;
	[SerializeField]
	private UISprite lifeFrame;

	private TweenScale lifeTween;
	private TweenScale lifeEffectTween;

	private Vector3 alertScale;

	[SerializeField]
	private float UI_OFFSET_X = 150;

	[SerializeField]
	private float HP_FRAME_OFFSET_X = 44f;

	private float	MAX_HP_BAR_SCALE_X = 190;
	[SerializeField]
	private float MIN_HP_BAR_SCALE_X = 5;
	[SerializeField]
	private float HP_BAR_SCALE_Y = 37;
	
	[SerializeField]
	private bool IsPlayer = true;
	
	private float lifeAmount = 1;
	public float hpAlertPoint = 0.3f;
	 
	public void Start () {
		// The right-hand side is integer math, so 1920 by 1080 gives 2457600 / 1080 = 2275. The
		// bar maximum then becomes 2275 / 2 - 150 = 987.5.
		float s_width = 1280 * Screen.width / Screen.height;
		MAX_HP_BAR_SCALE_X = s_width / 2 - UI_OFFSET_X;
		Vector3 frameCurScale = lifeFrame.cachedTransform.localScale;
		// The frame is HP_FRAME_OFFSET_X wider than the bar. The bar, its effect and its
		// background all start at the full width.
		frameCurScale.x = MAX_HP_BAR_SCALE_X + HP_FRAME_OFFSET_X;
		lifeFrame.cachedTransform.localScale = frameCurScale;
		Vector3 curScale = lifeSprite.cachedTransform.localScale;
		curScale.x = MAX_HP_BAR_SCALE_X;
		lifeSprite.cachedTransform.localScale = curScale;
		lifeEffect.cachedTransform.localScale = curScale;
		lifeBG.cachedTransform.localScale = curScale;
		UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();
		lifeTween = lifeSprite.GetComponent<TweenScale>();
		lifeEffectTween = lifeEffect.GetComponent<TweenScale>();

		UnitManager unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
		
		if (IsPlayer) {
			Hero mainSummoned = unitManager.SummonedHero;
			// If no hero is summoned yet, no delegate is set and this bar never updates.
			if (mainSummoned != null)
				mainSummoned.updateHPDelegate = new Hero.UpdateHeroHPDelegate(this.updateHeroHP);
			this.heroName.text = string.Empty; 
		}else {
			this.heroName.text = string.Empty; 
		}

		if(this.lifeAlertSprite.Length > 0){
			this.alertScale = this.lifeAlertSprite[0].transform.localScale;
		}

		this.FlashSprite ();
	}

    public void updateHeroHP(float updatedAmount,bool lifeRegen){

		bool playDamaged = false;
		if (!lifeRegen){
			// Damage means the fraction dropped outside regeneration. A regen update never plays
			// the trail effect.
			if (lifeAmount - updatedAmount > 0){
				playDamaged = true;
			}
		}
		// Changes of 0.01 or less are ignored and lifeAmount keeps its old value, so small steps
		// add up until they pass the threshold.
		if(System.Math.Abs(updatedAmount - lifeAmount) > 0.010){
			lifeAmount = updatedAmount;
            // Width maps 0 to 1 life onto MIN to MAX. With the defaults 5 and 190, a life of 0.5
            // gives 0.5 * 185 + 5 = 97.5.
            Vector3 to = new Vector3(lifeAmount * (this.MAX_HP_BAR_SCALE_X - this.MIN_HP_BAR_SCALE_X) + this.MIN_HP_BAR_SCALE_X, this.HP_BAR_SCALE_Y, 1);
			if(playDamaged){
				// The effect tween shrinks from the old bar width to the new one, leaving a trail
				// behind the bar, which jumps at once.
				lifeEffectTween.from = lifeSprite.cachedTransform.localScale;
				lifeEffectTween.to = to;
				lifeEffectTween.Reset();
				lifeEffectTween.enabled = true;
			}
            lifeSprite.cachedTransform.localScale = to;

			if(this.IsPlayer){
				// Alerts show at or below hpAlertPoint, which is 0.3 by default, and hide above
				// it.
				if(lifeAmount > this.hpAlertPoint){
					for(int i = 0; i < this.lifeAlertSprite.Length; i++){
						this.lifeAlertSprite[i].enabled = false;
					}
				} else {
					for(int i = 0; i < this.lifeAlertSprite.Length; i++){
						this.lifeAlertSprite[i].enabled = true;
					}
				}
			}
		}
	}

	private void LifeScaleFinished(){
	}

	private void FlashSprite(){
		// Ping-pongs a value between 0.5 and 1 every half second forever, calling SetSpriteColor
		// on each update.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.5, "to", 1, "time", 0.5f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear, "onupdate", "SetSpriteColor"));
	}
	private void SetSpriteColor(float value){
		if(!this.IsPlayer || !this.lifeAlertSprite[0].enabled)
			return;
		if(this.lifeAlertSprite != null){
			for(int i = 0; i < this.lifeAlertSprite.Length; i++){
				this.lifeAlertSprite[i].color = new Color(lifeAlertSprite[i].color.r, lifeAlertSprite[i].color.g, lifeAlertSprite[i].color.b,value);
				// The scale runs from 1.5 to 2 times the alert's starting scale, in step with
				// alpha going from 0.5 to 1.
				this.lifeAlertSprite[i].transform.localScale = new Vector3(this.alertScale.x * (1 + value), this.alertScale.y * (1 + value), 1);
			}
		}
	}
}
