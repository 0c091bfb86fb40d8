/*
 * Binds one hero skill slot to a HeroControl. SetupButton loads the icon, fits it into its
 * original box and reads the cooldown length, then leaves the button greyed with a full cooldown
 * layer. DisableButton(false) later restores it, starts the ready glow and raises
 * skillReadyHandler. A click ends the glow and asks heroControl to use skill spIndex, raising
 * skillActivedHandler only when that succeeds. Empty buttons ignore clicks, and buttons sort by
 * buttonIndex.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;

public class SkillButton : MonoBehaviour, System.IComparable<SkillButton>
{
    public event GameDelegate.IntegerDelegate skillActivedHandler;
    public event GameDelegate.IntegerDelegate skillReadyHandler;
	
	public int buttonIndex;
	
    public int spIndex;

    public HeroControl heroControl;

    public string buttonOnImageName = "icon_skill_on";
	public string buttonOffImageName = "icon_skill_off";
	
	private float maxCDTime;
	
	[SerializeField]
    protected UISprite bg;
    
	[SerializeField]
    protected UISprite debuffIcon;
    [SerializeField]
	protected TweenAlpha debuffTweenAlpha;	

    [SerializeField]
    protected UISprite skillIcon;
	/// <summary>
	/// Icon scale taken before MakePixelPerfect, kept as the box the sprite is fitted into.
	/// </summary>
	private Vector3 iconScale;
	
    [SerializeField]
    protected UISprite coolDownLayer;
		
	[SerializeField]
	protected UILabel spLabel;
	
	[SerializeField]
	protected UISprite glowBG;
	[SerializeField]
	protected TweenAlpha glowTweenAlpha;
	
    private bool isEmpty;

    public void Start()
    {
        
    }
	
    public virtual void SetupButton(Definition spDef, int spIndex)
    {
		if (spDef.GetAttributeValue("icon") != null)
        {	
			iconScale = this.skillIcon.cachedTransform.localScale;
			
			buttonOnImageName = spDef.GetAttributeValue("icon");
			buttonOffImageName = spDef.GetAttributeValue("icon") + "_b";
			
			skillIcon.spriteName = buttonOnImageName;
			skillIcon.MakePixelPerfect();	
			
			// The smaller ratio keeps the aspect while fitting inside the old box: an 80×80 box
			// against a pixel size of 100×50 gives min(0.8, 1.6) = 0.8, so 80×40.
			float factor = Mathf.Min((iconScale.x/this.skillIcon.cachedTransform.localScale.x),(iconScale.y/this.skillIcon.cachedTransform.localScale.y) );
			this.skillIcon.cachedTransform.localScale = this.skillIcon.cachedTransform.localScale * factor ;	
			
			
        }
		
		this.spIndex = spIndex;
		
        if (spDef.GetAttributeValue("attackCoolDown") != null)
        {
            this.maxCDTime = float.Parse(spDef.AttributeMap["attackCoolDown"] as string);
        }
		else
        {
            // A default of 1 keeps UpdateCoolDownLayer from dividing by zero when no cooldown is
            // defined.
            this.maxCDTime = 1; // avoid exception
        }
		
		this.DisableButton(true);
    }

    public virtual void EmptyButton()
    {
        // An index of -1 together with isEmpty makes TriggerSkill skip this button.
        this.spIndex = -1;
        this.HideIcon();

        this.gameObject.active = false;
        this.isEmpty = true;
    }

    protected void HideIcon()
    {
        this.skillIcon.enabled = false;
    }

    public void DisableButton(bool disable)
    {
		if(disable == true)
		{
			this.coolDownLayer.fillAmount = 1.0f;
			// Both branches reset the sprite to the on image below; disabling only greys the tint
			// and fills the cooldown layer.
			this.skillIcon.color = new Color(0.7f, 0.7f, 0.7f);			
		}
		else
		{
			this.PlayReadyEffect(!disable);
			this.skillIcon.color = Color.white;
	    	if (this.skillReadyHandler != null)
	   		{
	        	this.skillReadyHandler(this.spIndex);
	   		}
		}	
    	
	    this.skillIcon.spriteName = buttonOnImageName;
    }
	
	public void UpdateCoolDownLayer(float timerValue)
	{
		// Fill is the timer's share of the full cooldown; for example, 2.5 of 5 seconds gives 0.5.
		this.coolDownLayer.fillAmount = timerValue / this.maxCDTime;
	}
	
	public void LockButton()
	{
		this.debuffIcon.enabled = true;
		this.coolDownLayer.fillAmount = 1.0f;
		this.skillIcon.spriteName = "icon_lock";
		
		this.gameObject.active = false;
		// bg lock;
		if(this.bg != null)
		{
			this.bg.color = new Color(0.5f,0.5f,0.5f);
		}
	}
	
	public void UnLockButton()
	{
		this.gameObject.active = true;
		// bg unlock;
		if(this.bg != null)
		{
			this.bg.color = new Color(1,1,1);
		}
	}
	
    public void PlayDebuffEffect(bool trigger)
    {
        this.debuffIcon.enabled = trigger;        
		// Resetting first restarts the pulse from its beginning each time it is turned on.
		this.debuffTweenAlpha.Reset();
		this.debuffTweenAlpha.enabled = trigger;	
    }
	
    public void PlayReadyEffect(bool trigger)
    {
    	// Returning when the glow already matches keeps repeated calls from restarting the fade.
    	if (this.glowBG.enabled == trigger)
		{
			// no need to tween gui
			return;
		}
		
		this.glowBG.enabled = trigger;    
		
		if (this.glowTweenAlpha == null)
		{
			return;
		}
        
		this.glowTweenAlpha.Reset();
		if (trigger)
		{
			this.glowTweenAlpha.from = 0.0f;
			this.glowTweenAlpha.to = 1.0f;
		}
		else
		{
			this.glowTweenAlpha.from = 1.0f;
			this.glowTweenAlpha.to = 0.0f;
		}
		
		this.glowTweenAlpha.enabled = true;			
    }
	
    public void EndReadyEffect()
    {
        this.glowTweenAlpha.enabled = false;
        this.glowBG.enabled = false;
    }
	
    public void OnClick()
    {
        this.EndReadyEffect();
        this.TriggerSkill();
    }
	
	public int CompareTo(SkillButton other)
	{
    	return buttonIndex.CompareTo(other.buttonIndex);
	}
	
    public void TriggerSkill()
    {
        if (this.heroControl != null && this.isEmpty == false)
        {
            // PressedSkillButton decides whether the skill fires; only a true result raises
            // skillActivedHandler.
            bool pressValid = this.heroControl.PressedSkillButton(this.spIndex);
            if (pressValid == false)
            {
                if (this.heroControl.SpCoolDownTimer[this.spIndex] > 0)
                {

                }
            }
            else
            {
				if (this.skillActivedHandler != null)
			   	{
			    	this.skillActivedHandler(this.spIndex);
			    }   
            }
        }
    }
}
