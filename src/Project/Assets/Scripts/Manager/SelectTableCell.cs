/*
 * One selectable cell in a table: SetupCell fills the icon and stat labels from a Definition's
 * attribute map, and LockCell greys the cell out. A click on the button, wired in Start, is
 * dropped while locked; otherwise it marks the cell as selected and passes it to clickHandler.
 * Once selected, or with a quantity of 0, the cell refuses to unlock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class SelectTableCell : MonoBehaviour
{
	public delegate void ClickCellHandler(SelectTableCell sender);
	
	public ClickCellHandler clickHandler;
	
	public int cellId;
	
	public bool isLocked = false;
	
	public bool selectInSlot = false;
	
	/// <summary>
	/// -1 when the definition has no qty attribute, otherwise the quantity clamped to at least 0.
	/// </summary>
	public int itemQty;
	
	private const string KEY_SPRITE_NAME_HEAL = "icon_heal";

	[SerializeField]
	private UISprite[] background;
	
	[SerializeField]
	private UISprite hpIcon;
	
	[SerializeField]
	private UISprite attackIcon;
	
	[SerializeField]
	private UISprite hpBG;
	
	[SerializeField]
	private UISprite attackBG;
	
	[SerializeField]
	private UILabel hpLabel;
	
	[SerializeField]
	private UILabel attackLabel;
	
	[SerializeField]
	private UILabel mpLabel;
	
	[SerializeField]
	private UISprite mpLabelBG;
	
	[SerializeField]
	private UILabel qtyLabel;
	
	[SerializeField]
	private UIImageButton selectButton;
	
	[SerializeField]
	private UISprite starIcon;
	
	[SerializeField]
	private UILabel newLabel;
	
	public Color lockColor = new Color(.5f, .5f, .5f, 1);
	public Color unlockColor = Color.white;
	
	private Definition def;
	public Definition Def { get { return def; } set { def = value; } }
	
	private void Start() 
	{	
		UIButtonEventDispatcher eventDispatcher = selectButton.GetComponent<UIButtonEventDispatcher>();
		if (eventDispatcher != null) 
		{
			eventDispatcher.ClickHandler += HandleSelectButtonClick;	
		}
	}
	
	public void SetupCell(Definition def, int cellId, ClickCellHandler clickDelegate) 
	{
		this.cellId = cellId;
		this.def = def;
		this.clickHandler = clickDelegate;
		
		// All three button states use the one icon, so presses show no sprite change.
		selectButton.normalSprite = def.GetAttributeValue("icon");
		selectButton.hoverSprite = selectButton.normalSprite;
		selectButton.pressedSprite = selectButton.normalSprite;
		selectButton.target.spriteName = selectButton.normalSprite;
		selectButton.target.MakePixelPerfect();
		
		if (attackLabel && attackIcon) 
		{
			if (def.AttributeMap["upgradeIcon"] != null)
			{
				attackIcon.spriteName = def.GetAttributeValue("upgradeIcon");	
			}
			
			// assume have to find corresponding label
			if (def.AttributeMap["upgradeAttribute"] != null && def.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null) 
			{
				attackLabel.text = def.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
			} 
			else if (def.AttributeMap["attackDamage"] != null)
			{
				attackLabel.text = def.GetAttributeValue("attackDamage");
			}
			else if (def.AttributeMap["powerAtkDamage"] != null)
			{
				attackLabel.text = def.GetAttributeValue("powerAtkDamage");
			}
			else if (def.AttributeMap["rangeAtkDamage"] != null)
			{
				attackLabel.text = def.GetAttributeValue("rangeAtkDamage");
			}
			else if (def.AttributeMap["rangeHeal"] != null)
			{
				attackIcon.spriteName = KEY_SPRITE_NAME_HEAL;
				attackLabel.text = def.GetAttributeValue("rangeHeal");
			}
		}
	
		if (hpIcon && hpLabel && def.AttributeMap["maxLife"] != null)
		{
			hpLabel.text = def.GetAttributeValue("maxLife");
		}
		
		if (mpLabel && def.AttributeMap["requireMP"] != null)
		{
			mpLabel.text = def.GetAttributeValue("requireMP");
		}
		
		if (newLabel) {
						
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			
			int lastDungeonKey = profile.GetLastDungeon();
			int lastStageKey = profile.GetLastStage(lastDungeonKey);
			
			int unlockLevel = Manager.DungeonConfig.GetStageLevel(lastDungeonKey, lastStageKey);
			
			// The new label shows when the definition's unlockLevel equals the level of the
			// profile's last stage in its last dungeon, except at level 1: a last stage at level 5
			// marks items with unlockLevel "5".
			if (unlockLevel != 1 && def.AttributeMap["unlockLevel"] != null && int.Parse(def.GetAttributeValue("unlockLevel")) == unlockLevel) {
				newLabel.enabled = true;
			} else {
				newLabel.enabled = false;
			}
		}
		
		if(starIcon)
		{
			if(def.AttributeMap.Contains("limitedSummon") && (string)def.AttributeMap["limitedSummon"] == "1")
			{
				starIcon.enabled = true;
			}
			else
			{
				starIcon.enabled = false;
			}
		}
	
		if (qtyLabel && def.AttributeMap["qty"] != null)
		{
			itemQty = 0;
			// Zero or negative quantities show "X0" and lock the cell.
			if ((int)def.AttributeMap["qty"] > 0) {
				itemQty = (int) def.AttributeMap["qty"];
			}
			else {
				LockCell(true);
			}
			
			qtyLabel.text = "X" + itemQty;
			// The qty attribute is removed from the shared Definition, so another SetupCell with
			// the same object sets itemQty to -1.
			def.AttributeMap.Remove("qty");
		}
		else
		{
			itemQty = -1;
		}
	}
	
	public void LockCell(bool isLock) 
	{
		// Unlocking is refused for a selected cell or one with a quantity of 0; locking always
		// applies, and a quantity of -1 never blocks.
		if (!isLock && selectInSlot) 
			return;
	
		if (!isLock && itemQty == 0)
			return;
				
		this.isLocked = isLock;
		
		Color itemColor = isLocked ? lockColor : Color.white;
		// Locked labels are half of lockColor in every channel, alpha too: the default gives
		// (0.25, 0.25, 0.25, 0.5).
		Color labelColor = isLocked ? lockColor * .5f : unlockColor;
		
		selectButton.target.color = itemColor;
		
		if (hpLabel) { hpLabel.color = labelColor; }
		
		if (hpIcon) { hpIcon.color = itemColor; }
		
		if (hpBG) { hpBG.color = itemColor; }
		
		if (attackLabel) { attackLabel.color = labelColor; }
		
		if (attackIcon) { attackIcon.color = itemColor; }
		
		if (attackBG) { attackBG.color = itemColor; }
		
		if (mpLabel) { mpLabel.color = itemColor; }
		
		if (mpLabelBG) { mpLabelBG.color = itemColor; }
		
		if (qtyLabel) { qtyLabel.color = labelColor; }
		
		if (starIcon) { starIcon.color = itemColor; }
	}
	
	private void HandleSelectButtonClick(GameObject sender) 
	{
		if (isLocked) 
			return;
		
		// Set before the handler runs and even without one, so LockCell(false) can no longer
		// unlock this cell.
		selectInSlot = true;
		
		if (clickHandler != null && def != null) {
			clickHandler.Invoke(this);	
		}
	}
}
