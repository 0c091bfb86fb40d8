/*
 * On scene start, finds the level of the player's last stage. If that level is above the last
 * notified one, it shows one unlock popup and saves the new level to the profile. The popup
 * coroutine searches, in a fixed order, summon units, environment units, the hero's skills, items
 * and finally hero unlock levels, and uses only the first entry found. It builds the popup's
 * attribute table, plays the unlock sound and enables the matching new label. Levels 3, 5 and 7
 * also report an action to M3Wrapper each time Start runs.
 */
using UnityEngine;
using System;
using System.Collections;

public class UnlockWatcher : MonoBehaviour 
{
	private UserProfile userProfile;
	
	/// <summary>
	/// Level of the last played stage, looked up from the last dungeon and its last stage.
	/// </summary>
	private int currentLevel;
	/// <summary>
	/// Highest level already announced; kept in the profile so a saved level isn't announced again.
	/// </summary>
	private int unlockNoteLevel;
	
	[SerializeField]
	private UILabel[] newLabels;
	
	private void Start()
	{
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
		int currentDungeon = userProfile.GetLastDungeon();
		int currentStage = userProfile.GetLastStage(currentDungeon);
		currentLevel = Manager.DungeonConfig.GetStageLevel(currentDungeon, currentStage);
		
		unlockNoteLevel = userProfile.UnlockNotificationLevel;
		
		if (unlockNoteLevel < currentLevel)
		{
			// Level 1 gets no popup, but it is still saved as notified.
			if (currentLevel != 1)
			{
				// Stopping by name before starting keeps only one popup coroutine running.
				StopCoroutine("ShowUnlockPopup");
				StartCoroutine("ShowUnlockPopup");
			}
			
			// Saved at once, before the coroutine's 0.3 second wait ends, so the level counts as
			// notified even if the popup never appears.
			userProfile.UnlockNotificationLevel = currentLevel;
			userProfile.SaveUserProfile();
		}
		
		switch(currentLevel)
		{
		case 3:
			Manager.M3Wrapper.CompleteAction("ReachedLvl3");
			break;
		case 5:
			Manager.M3Wrapper.CompleteAction("ReachedLvl5");
			break;
		case 7:
			Manager.M3Wrapper.CompleteAction("ReachedLvl7");
			break;
		}
	}
	
	IEnumerator ShowUnlockPopup()
	{
		yield return new WaitForSeconds(0.3f);
		
		Hashtable attMap = new Hashtable();
		int unlockType = 0; // 0 = nothing , 1 = unit , 2 = envUnit , 3 = SP , 4 = item
		Localization loc = Localization.instance;
		
		// --- Summon Unit ---
		ArrayList summonUnitList = Manager.ArmyUnitConfig.GetSummonUnitListByUnlockLevel(currentLevel);
		// Only the first unit unlocked at this level is shown; if it has no icon attribute, the
		// coroutine ends with no popup, and the same holds in each branch below.
		if(summonUnitList.Count > 0)
		{
			attMap.Add("UpgradeType", UpgradeManager.UpgradeType.Unit);
			attMap.Add("Configuration", Manager.ArmyUnitConfig);
			attMap.Add("Definition", summonUnitList[0]);
			if(((Definition)summonUnitList[0]).AttributeMap["icon"] != null)
			{
				attMap.Add("Image", ((Definition)summonUnitList[0]).GetAttributeValue("icon"));
				
				if(((Definition)summonUnitList[0]).AttributeMap["name"] != null)
				{
					attMap.Add("ImageText" , loc.Get(((Definition)summonUnitList[0]).GetAttributeValue("name")));
				}
				else
				{
					attMap.Add("ImageText" , loc.Get("txt_UnlockCreature"));
				}
				
				if(((Definition)summonUnitList[0]).AttributeMap["Description"] != null)
				{
					attMap.Add("Message", loc.Get(((Definition)summonUnitList[0]).GetAttributeValue("Description")));
				}
				unlockType = 1;
			}
			else
			{
				yield break;
			}
		}
		else
		{
			// --- Environment Unit ---
			ArrayList envUnitList = Manager.EnvUnitConfig.GetEnvUnitListByUnlockLevel(currentLevel);
			if(envUnitList.Count > 0)
			{
				attMap.Add("Configuration", Manager.EnvUnitConfig);
				attMap.Add("Definition", envUnitList[0]);
				// Environment units with a unitType attribute are presented as units, the rest as
				// Other.
				if(((Definition)envUnitList[0]).AttributeMap["unitType"] != null)
				{
					attMap.Add("UpgradeType", UpgradeManager.UpgradeType.Unit);
				}
				else
				{
					attMap.Add("UpgradeType", UpgradeManager.UpgradeType.Other);
				}
					
				if(((Definition)envUnitList[0]).AttributeMap["icon"] != null)
				{
					attMap.Add("Image", ((Definition)envUnitList[0]).GetAttributeValue("icon"));
					
					if(((Definition)envUnitList[0]).AttributeMap["name"] != null)
					{
						attMap.Add("ImageText" , loc.Get(((Definition)envUnitList[0]).GetAttributeValue("name")));
					}
					else
					{
						attMap.Add("ImageText" , loc.Get("txt_UnlockCreature"));
					}
					
					if(((Definition)envUnitList[0]).AttributeMap["Description"] != null)
					{
						attMap.Add("Message", loc.Get(((Definition)envUnitList[0]).GetAttributeValue("Description")));
					}
					unlockType = 2;
				}
				else
				{
					yield break;
				}
			}
			else
			{
				// --- SP Unit ---
				string owner = Manager.UserProfileManager.GetSelectedHero();
				// Skills are looked up for the selected hero only.
				ArrayList skillUnitList = Manager.SpConfig.GetSpUnitListByUnlockLevel(owner, currentLevel);
				if(skillUnitList.Count > 0)
				{
					attMap.Add("UpgradeType", UpgradeManager.UpgradeType.Skill);
					attMap.Add("Configuration", Manager.SpConfig);
					attMap.Add("Definition", skillUnitList[0]);
					if(((Definition)skillUnitList[0]).AttributeMap["icon"] != null)
					{
						attMap.Add("Image", ((Definition)skillUnitList[0]).GetAttributeValue("icon"));
						
						if(((Definition)skillUnitList[0]).AttributeMap["name"] != null)
						{
							attMap.Add("ImageText" , loc.Get(((Definition)skillUnitList[0]).GetAttributeValue("name")));
						}
						else
						{
							attMap.Add("ImageText" , loc.Get("txt_UnlockSP"));
						}
					
						if(((Definition)skillUnitList[0]).AttributeMap["Description"] != null)
						{
							attMap.Add("Message", loc.Get(((Definition)skillUnitList[0]).GetAttributeValue("Description")));
						}
						unlockType = 3;
					}
					else
					{
						yield break;
					}
				}
				else
				{
					// --- Item Unit ---
					ArrayList itemUnitList = Manager.ItemConfig.GetItemListByUnlockLevel(currentLevel);
					if(itemUnitList.Count > 0)
					{
						attMap.Add("UpgradeType", UpgradeManager.UpgradeType.Item);
						attMap.Add("Configuration", Manager.ItemConfig);
						attMap.Add("Definition", itemUnitList[0]);
						if(((Definition)itemUnitList[0]).AttributeMap["icon"] != null)
						{
							
							attMap.Add("Image", ((Definition)itemUnitList[0]).GetAttributeValue("icon"));
							
							if(((Definition)itemUnitList[0]).AttributeMap["name"] != null)
							{
								attMap.Add("ImageText" , loc.Get(((Definition)itemUnitList[0]).GetAttributeValue("name")));
							}
							else
							{
								attMap.Add("ImageText" , loc.Get("txt_UnlockItem"));
							}
							
							if(((Definition)itemUnitList[0]).AttributeMap["Description"] != null)
							{
								attMap.Add("Message", loc.Get(((Definition)itemUnitList[0]).GetAttributeValue("Description")));
							}
							unlockType = 4;
						}
						else
						{
							yield break;
						}
					}
					else
					{
						// --- Hero Unlock ---
						string heroKey = Manager.UserProfileManager.GetSelectedHero();
						Definition heroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(heroKey);
						string autoHeroKey = string.Empty;
						// Starts at -1 so that, with no hero unlock at this level, the final check
						// shows nothing. The three checks run in order, so if several match the
						// current level, the last one wins (B03 over B02 over B01).
						unlockType = -1;
						if(heroDef.AttributeMap["unlockB01"] != null)
						{
							int lockLevel = int.Parse(heroDef.GetAttributeValue("unlockB01"));
							if(currentLevel == lockLevel)
							{
								unlockType = 3;	// Reuse unlock box
								autoHeroKey = "B01";
							}
						}
						if(heroDef.AttributeMap["unlockB02"] != null)
						{
							int lockLevel = int.Parse(heroDef.GetAttributeValue("unlockB02"));
							if(currentLevel == lockLevel)
							{
								unlockType = 3;	// Reuse unlock box
								autoHeroKey = "B02";
							}
						}
						if(heroDef.AttributeMap["unlockB03"] != null)
						{
							Debug.Log("ShowUnlockPopup - unlockMage");
							int lockLevel = int.Parse(heroDef.GetAttributeValue("unlockB03"));
							if(currentLevel == lockLevel)
							{
								unlockType = 3;	// Reuse unlock box
								autoHeroKey = "B03";
							}
						}
						if(unlockType != -1)
						{
							Definition autoHeroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(autoHeroKey);
							// Hero unlocks pass their icon as PopupIcon, not Image.
							attMap.Add("PopupIcon", autoHeroDef.GetAttributeValue("icon"));
							attMap.Add("ImageScale", "114,114");	// Height of head is wider more than normal icon
							
							if(autoHeroDef.AttributeMap["name"] != null)
							{
								attMap.Add("ImageText" , loc.Get(autoHeroDef.GetAttributeValue("name")));
							}
							else
							{
								attMap.Add("ImageText" , loc.Get("txt_UnlockHero"));
							}
							
							if(autoHeroDef.AttributeMap["Description"] != null)
							{
								attMap.Add("Message", loc.Get(autoHeroDef.GetAttributeValue("Description")));
							}
						}
					}
				}
			}
		}
		
		// unlockType picks the label by position: 1 enables newLabels[0], and a hero unlock,
		// stored as 3, enables newLabels[2]. The bound check skips the label when the array has
		// fewer than unlockType entries.
		if(unlockType > 0)
		{
			attMap.Add("CloseButtonVisible", "False");
			attMap.Add("ConfirmButtonVisible", "True");
			attMap.Add("Title", loc.Get("txt_Unlock"));
			
			Manager.PopupManager.ShowPopup(PopupType.Unlock, null, attMap);
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Unlock);
			if(unlockType < newLabels.Length+1)
				newLabels[unlockType-1].enabled = true;
		}
	}
}
