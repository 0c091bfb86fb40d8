/*
 * Button that starts a cooldown when released: its sprite switches to disabledSprite and a filled
 * sprite drains from 1 to 0 over FillDuration seconds, with hover and press ignored until it
 * empties. Buttons sharing a cooldown group list all start their cooldown when one is released,
 * the button itself included if it is listed. Update drives the drain, and EndFilling restores the
 * normal sprite.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Filled Image Button")]
public class UIFilledButton : MonoBehaviour
{
    public		UISprite 			target;
	public		string 			normalSprite;
	public		string 			hoverSprite;
	public		string 			disabledSprite;
	public		string 			pressedSprite;
	
	private UILabel 			label;
	public		UIFilledSprite	fillTarget;
	private float 		fillDuration;
	public 		bool			filling = false;
	
	private List<UIFilledButton> coolDownGroup = null;
	public bool allowPress = true;
	
	public float FillDuration{ get {return fillDuration;} set {fillDuration = value;} }
	public UILabel Label { get {return label;} set {label = value;} }
	public List<UIFilledButton> CoolDownGroup{ get {return coolDownGroup;} set {coolDownGroup = value;} }
	public bool AllowPress{ get {return allowPress;} set {allowPress = value;} }
	
	public void RemoveButtonInCoolDownGroup(UIFilledButton removeTarget)
	{
		// Removes removeTarget from every other member's list, then from this one, so no remaining
		// button triggers it; coolDownGroup must already be set.
		foreach(UIFilledButton button in coolDownGroup)
		{
			if(button != removeTarget)
			{
				button.coolDownGroup.Remove(removeTarget);
				
			}
		}
		coolDownGroup.Remove(removeTarget);
	}

    void Awake()
	{
		if(target == null)
			target = GetComponentInChildren<UISprite>();
		if(fillTarget == null)
			fillTarget = GetComponentInChildren<UIFilledSprite>();
		
		filling = false;
		
		if(label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}
		
	}
    
	void OnHover (bool isOver)
	{
		if (filling)
			return;
		if (target != null)
		{	
			target.spriteName = isOver ? hoverSprite : normalSprite;
		}
	}
	

	public void OnPress (bool pressed)
	{
		if (filling || !allowPress)
			return;
		// Only a release starts the cooldown; pressed is false here, so normalSprite is set and
		// sized before disabledSprite replaces it.
		if(fillTarget != null && !pressed)
		{
			if (target != null)
			{	
				target.spriteName = pressed ? pressedSprite : normalSprite;
				target.MakePixelPerfect ();
			}

			filling = true;
			fillTarget.fillAmount = 1;
			target.spriteName = disabledSprite;
			
			if(coolDownGroup != null)
			{
				for(int i = 0; i < coolDownGroup.Count; i++)
				{
					coolDownGroup[i].TriggerButton(true);
				}
			}
		}
        
		
	}
	
	void Update()
	{
		if(filling)
		{
			// Converts the fill to seconds left, subtracts the frame time, and converts back; for
			// example, fill 0.5 with duration 2 and a 0.1 s frame gives (1 - 0.1) / 2 = 0.45.
			// fillDuration must be nonzero.
			fillTarget.fillAmount = ( fillTarget.fillAmount*fillDuration - Time.deltaTime ) / fillDuration;
			fillTarget.fillAmount = Mathf.Max(fillTarget.fillAmount, 0f);
			// The clamp above makes this exact comparison reliable for ending the cooldown.
			if(fillTarget.fillAmount == 0)
			{
				EndFilling();
			}
		}
	}
	
	private void EndFilling()
	{
		filling = false;
		target.spriteName = normalSprite;
	}
	
	/// <summary>
	/// Sets the cooldown state directly, skipping the filling and allowPress checks: true restarts
	/// it at full, and false clears it at once.
	/// </summary>
	public void TriggerButton(bool trigger)
	{
		if(trigger)
		{
			filling = true;
			fillTarget.fillAmount = 1;
			target.spriteName = disabledSprite;
		}
		else
		{
			filling = false;
			fillTarget.fillAmount = 0;
			target.spriteName = normalSprite;
		}
	}
	
	public void SetGroupFillDuration(float fillDuration)
	{
		if(coolDownGroup!=null)
		{
			for(int i = 0; i < coolDownGroup.Count; i++)
			{
				coolDownGroup[i].FillDuration = fillDuration;
			}
		}
	}
	
	public void TriggerGroupButton(bool trigger)
	{
		if(coolDownGroup!=null)
		{
			for(int i = 0; i < coolDownGroup.Count; i++)
			{
				coolDownGroup[i].TriggerButton(trigger);
			}
		}
	}
}
