/*
 * Drives one dungeon selection icon. setupIcon reads a definition's coming-soon flag, display
 * name, on/off sprite names and id. ChangeIcon then sets glow, lock, collider and button state
 * from the selection and the selected profile's unlock record. A click opens a Dungeon popup with
 * the definition's attributes plus the id, and a Confirm answer is sent up the hierarchy as
 * ConfirmUnlockDungeon. setupIcon must run before ChangeIcon or OnClick, since both use the stored
 * id and sprite names.
 */
using UnityEngine;

public class DungeonIcon : MonoBehaviour {
	
	public UISprite iconImage;
	public 	UISprite glowImage;
	public UISprite lockImage;
	public UILabel nameLabel;
	
	string iconOnSpriteName = string.Empty;
	string iconOffSpriteName = string.Empty;
	int dungeonID = 1;
	
	bool comingSoon = false;
	
	
	// Use this for initialization
	void Start () {
	
	}

	public void setupIcon(Definition def, int dIndex)
	{
		//ComingSoon
		if (def.AttributeMap["ComingSoon"] != null)
		{
			// bool.Parse accepts only "true" or "false", in any letter case, and throws on
			// anything else.
			this.comingSoon = bool.Parse(def.GetAttributeValue("ComingSoon"));
		}
		
		// display name
		this.nameLabel.text = Localization.instance.Get(def.GetAttributeValue("DisplayName"));
		
		// icon names
		iconOnSpriteName = def.GetAttributeValue("icon_on");
		iconOffSpriteName = def.GetAttributeValue("icon_off");
		
		iconImage.spriteName = iconOnSpriteName;
		
		// dungeon ID
		this.dungeonID = def.Id;		
	}
	
	public void ChangeIcon(bool isSelected, bool isFutureDungeon)	
	{
		UIImageButton buttonImage = this.GetComponent<UIImageButton>();
		
		bool isLocked = !Manager.UserProfileManager.GetSelectedProfile().IsDungeonUnlocked(this.dungeonID);
		
		if (this.comingSoon == true)
		{
			glowImage.enabled = false;
			this.collider.enabled = false;
			lockImage.enabled = false;
			
			buttonImage.enabled = false;
			iconImage.spriteName = iconOnSpriteName;	
		}
		else 
		{	
		
			if (isSelected)
			{				
				glowImage.enabled = true;
				
				// A selected dungeon takes clicks only while it is locked, so the popup can be
				// reached only for dungeons that are not yet open.
				this.collider.enabled = isLocked;
				
				buttonImage.enabled = isLocked;
				lockImage.enabled = isLocked;

				if (isLocked)
				{			
					buttonImage.normalSprite = iconOffSpriteName;
					buttonImage.hoverSprite = 	iconOnSpriteName;
					buttonImage.pressedSprite = iconOnSpriteName;
										
					iconImage.spriteName = iconOffSpriteName;
				}
				else
				{
					iconImage.spriteName = iconOnSpriteName;
				}
			}
			else
			{			
				// Unselected icons show the lock for future dungeons even when the profile reports
				// them as unlocked.
				lockImage.enabled = isLocked || isFutureDungeon;
				
				glowImage.enabled = false;
				
				this.collider.enabled = false;
				
				buttonImage.enabled = false;
				
				iconImage.spriteName = iconOffSpriteName;
			}	
		}
		
	}
	
	public void OnClick()
	{
			
    	Definition handler = Manager.DungeonConfig.getDungeonSetting(dungeonID);
		// The map is cloned, so adding dungeonID changes only the copy handed to the popup and not
		// the shared definition.
		System.Collections.Hashtable hash = (System.Collections.Hashtable)handler.AttributeMap.Clone();
		hash["dungeonID"] = dungeonID;
		Manager.PopupManager.ShowPopup(PopupType.Dungeon, this.ConfirmBuy, hash);
	}	
	
	public void ConfirmBuy(PopupResponse response)
	{
		if (response == PopupResponse.Confirm)
		{ 
			SendMessageUpwards("ConfirmUnlockDungeon", response);
			
		}
	}
}
