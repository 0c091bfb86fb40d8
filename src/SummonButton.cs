/*
 * Drives one summon slot tied to a SummonControl. SetupButton loads the unit's icon (with a t_
 * prefix on the Tablet01 layout), its cooldown length and its MP cost. Pressing raises the frame,
 * icon and glow by IconPopOffsetY. Releasing drops them back, ends the ready glow and asks
 * summonControl for a unit, raising summonHandler with any unit returned. DisableButton greys the
 * icon and fills the cooldown layer, which also blocks presses; re-enabling clears the layer and
 * raises summonReadyHandler. Empty and locked slots use summonIndex -1.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;

public class SummonButton : MonoBehaviour
{
    public event GameDelegate.GameObjectDelegate summonHandler;
    public event GameDelegate.IntegerDelegate summonReadyHandler;

	public int buttonIndex;

    /// <summary>
    /// -1 marks a slot with no unit; EmptyButton and LockButton both set it.
    /// </summary>
    public int summonIndex = -1;

    public int coolDownTimerIndex;

    /// <summary>
    /// Divisor for UpdateCoolDownLayer, copied from maxCDTime in SetupButton.
    /// </summary>
    public float coolDownTime;

    public SummonControl summonControl;

    protected string buttonOnImageName = string.Empty;

    protected string buttonOffImageName = string.Empty;

    [SerializeField]
    protected UILabel mpLabel;
	
    [SerializeField]
    protected UISprite mpBG;
		
    [SerializeField]
    protected UISprite summonIcon;

	[SerializeField]
	protected UISprite buttonFrame;
	

    protected float maxCDTime;
	
    [SerializeField]
    protected UISprite debuffIcon;
    [SerializeField]
	protected TweenAlpha debuffTweenAlpha;	
	
    [SerializeField]
    protected UISprite glowBG;
    [SerializeField]
	protected TweenAlpha glowTweenAlpha;
			
    /// <summary>
    /// Only stored and exposed through Disabled; presses are gated by the cooldown layer's fill,
    /// not by this flag.
    /// </summary>
    private bool disabled = false;

    [SerializeField]
    protected UISprite coolDownLayer;
	
    /// <summary>
    /// Set by EmptyButton; it makes OnPress and SummonUnit do nothing.
    /// </summary>
    private bool isEmpty = false ;
	 
	/// <summary>
	/// True while the button is held in its raised state; it guards against raising or lowering
	/// twice.
	/// </summary>
	private bool isPop = false ;
	 
	[SerializeField]
	protected float IconPopOffsetY = 100	 ;
	 
	protected string originalText;
	 
	public float MaxCDTime
	{
		get
		{
			return this.maxCDTime;
		}
	}
	 
	public int SummonIndex
	{
		get
		{
			return summonIndex;
		}

		set
		{
			summonIndex = value;
		}
	}

	public bool Disabled
	{
		get
		{
			return disabled;
		}

		set
		{
			disabled = value;
		}
	}

	public virtual void Awake()
    {
        // A zero fill starts the button as pressable, since OnPress refuses any fill above zero.
        this.coolDownLayer.fillAmount = 0;
    }

    public virtual void DisableButton(bool disable)
    {
        this.disabled = disable;
        if (disable == true)
        {
            this.summonIcon.color = new Color(0.7f, 0.7f, 0.7f);
            this.coolDownLayer.fillAmount = 1.0f;
        }
        else
        {
            this.summonIcon.color = new Color(1f, 1f, 1f, 1);
            this.coolDownLayer.fillAmount = 0f;
            if (this.summonReadyHandler != null)
            {
                this.summonReadyHandler(this.summonIndex);
            }
        }
    }
    
	public void PlayReadyEffect(bool trigger)
    {
        // Unlike the skill button, this restarts the fade even when the glow is already in the
        // requested state.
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
		if (this.glowTweenAlpha != null)
		{
			this.glowTweenAlpha.enabled = false;
		}
        this.glowBG.enabled = false;
    }
	
    public void PlayDebuffEffect(bool trigger)
    {
        this.debuffIcon.enabled = trigger;        
		this.debuffTweenAlpha.Reset();
		this.debuffTweenAlpha.enabled = trigger;	
    }

    public virtual void LockButton()
    {                
		this.summonIndex = -1 ;
		this.HideIcon();
		this.mpLabel.enabled = false;
		this.mpBG.enabled = false;       
        // Deactivating the object takes it out of input entirely, while EmptyButton keeps the
        // object active and relies on isEmpty.
        this.gameObject.active = false;
    }

    public virtual void EmptyButton()
    {
        this.summonIndex = -1;
        this.HideIcon();
        this.isEmpty = true;
    }

    public virtual void SetupButton(Definition unitDef)
    {
		Debug.Log("SummonButton - SetupButton" + unitDef.Key);
		
        if (unitDef.GetAttributeValue("icon") != null)
        {
            buttonOnImageName = unitDef.GetAttributeValue("icon");
	        buttonOffImageName = unitDef.GetAttributeValue("icon") + "_off";
			
			if (Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01 )
			{				
				// For example, an icon attribute x becomes t_x and t_x_off on the Tablet01 layout.
				buttonOnImageName = "t_" + unitDef.GetAttributeValue("icon");
	        	buttonOffImageName = "t_" + unitDef.GetAttributeValue("icon") + "_off";
			}		
			
            this.summonIcon.spriteName = buttonOnImageName;
        }
		
        if (unitDef.GetAttributeValue("coolDownTime") != null)
        {
            this.maxCDTime = float.Parse((string)unitDef.AttributeMap["coolDownTime"]);
        }
		else
        {
            this.maxCDTime = 0; // avoid exception
        }
        		
		coolDownTime = maxCDTime;
		
		this.mpLabel.text = unitDef.GetAttributeValue("requireMP");	
    }

    protected void HideIcon()
    {
        this.summonIcon.enabled = false;
        this.mpLabel.enabled = false;
        this.mpBG.enabled = false;
    }
    
	public void UpdateCoolDownLayer(float timerValue)
    {
		
        // Fill is the timer's share of coolDownTime; for example, 3 of 6 seconds gives 0.5.
        this.coolDownLayer.fillAmount = timerValue / this.coolDownTime;
    }
    
	private void onStartDrag()
    {
		// Lowers a raised button without summoning, and does nothing if the button is not raised.
		if(!this.isPop)
    	{
    		return;
    	}
		
		this.isPop = false;
		
	   	Vector3 pos = this.buttonFrame.cachedTransform.localPosition;
		pos.y -= this.IconPopOffsetY;
		this.buttonFrame.cachedTransform.localPosition = pos;
	
		pos = this.summonIcon.cachedTransform.localPosition;
		pos.y -= this.IconPopOffsetY;
		this.summonIcon.cachedTransform.localPosition = pos;
		
		pos = this.glowBG.cachedTransform.localPosition;
		pos.y -= this.IconPopOffsetY;
		this.glowBG.cachedTransform.localPosition = pos;	
	}	
		
    private void OnPress(bool isPressed)
    {
		if( this.isEmpty )
		{
			return;	
		}
		
    	if(isPressed)
		{			
			if(this.isPop)
			{				
				return;
			}						
			
			// Any remaining cooldown fill blocks the press, including the full fill set by
			// DisableButton(true).
			if (this.coolDownLayer.fillAmount > 0)
            {
				return;
            }			
			
			this.isPop = true;

			// On Tablet01 the button is marked as raised without moving, so the release still
			// summons.
			if (Manager.UserProfileManager.LayoutSetting != UILayout.Tablet01 )
			{						
			   	Vector3 pos = this.buttonFrame.cachedTransform.localPosition;
				pos.y += this.IconPopOffsetY;
				this.buttonFrame.cachedTransform.localPosition = pos;
			
				pos = this.summonIcon.cachedTransform.localPosition;
				pos.y += this.IconPopOffsetY;
				this.summonIcon.cachedTransform.localPosition = pos;
				
				pos = this.glowBG.cachedTransform.localPosition;
				pos.y += this.IconPopOffsetY;
				this.glowBG.cachedTransform.localPosition = pos;
			}
			
			
		}
		else
		{
			if(!this.isPop)
		    {
		    	return;
		    }
			
			this.isPop = false;
		   	
			
			if (Manager.UserProfileManager.LayoutSetting != UILayout.Tablet01 )
			{			
		   		Vector3 pos = this.buttonFrame.cachedTransform.localPosition;
				pos.y -= this.IconPopOffsetY;
				this.buttonFrame.cachedTransform.localPosition = pos;
			
				pos = this.summonIcon.cachedTransform.localPosition;
				pos.y -= this.IconPopOffsetY;
				this.summonIcon.cachedTransform.localPosition = pos;
				
				pos = this.glowBG.cachedTransform.localPosition;
				pos.y -= this.IconPopOffsetY;
				this.glowBG.cachedTransform.localPosition = pos;	
			}
			
			this.EndReadyEffect();			
			// Summoning happens on release, and only after a press that raised the button.
			this.SummonUnit();
		}
    }
	
    public GameObject SummonUnit()
    {
        if (this.enabled && this.isEmpty == false)
        {
            if (this.summonControl != null)
            {
                GameObject unit = this.summonControl.PressedSummonButton(this.summonIndex, this.coolDownTimerIndex);
				
                // summonHandler fires only for a non-null unit, but the unit or null is still
                // returned to the caller.
                if (unit != null)
                {
                    if (this.summonHandler != null)
                    {
                        this.summonHandler(unit);
                    }
                }
                return unit;
            }
        }
		
        return null;
    }
	
}
