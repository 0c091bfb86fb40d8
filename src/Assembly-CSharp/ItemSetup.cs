/*
 * PlayMaker action that sets up the item slot buttons for the selected profile on entering. After
 * the buttons under "ItemControl" are sorted, each one gets the definition for its matching slot
 * key, and buttons beyond the number of keys are locked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Setup Item UI")]
	public class ItemSetup : FsmStateAction
	{

		public ItemSetup()
		{
		}
		
		public override void Reset()
		{
		}
		
		public override void  OnEnter()
		{
			UserProfileManager userProfileMgr = Manager.UserProfileManager;
            ItemConfiguration itemSetting = Manager.ItemConfig;
            //setup item button for each hero
			SlotItemButton[] itemButtons = GameObject.Find("ItemControl").GetComponentsInChildren<SlotItemButton>();
            Array.Sort(itemButtons);

            UserProfile userProfile = userProfileMgr.GetSelectedProfile();

			GamePlayMode gameMode = userProfile.GameMode;

			// PVE uses the PVE slot list; every other mode, FakePVP included, uses the PVP list.
			List<string> slotItems = userProfile.SlotItemKey[gameMode == GamePlayMode.PVE ? (int)GamePlayMode.PVE : (int)GamePlayMode.PVP];

            Array.Sort(itemButtons);
            for (int i = 0; i < itemButtons.Length; i++)
            {
                if (slotItems.Count > i)
                {
                    Definition itemDef = itemSetting.GetDefinitionByInternalKey(slotItems[i]);
                    itemButtons[i].SetupButton(itemDef);
				}
				else
				{
                    itemButtons[i].LockButton();
                }
            }
            
			Debug.Log("Finish load ItemSetup ");
		}
		
	}
}
