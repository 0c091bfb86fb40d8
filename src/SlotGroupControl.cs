/*
 * Manages a row of up to four slot buttons holding skills, allies or items, depending on the open
 * tab. Start builds the buttons once. RefreshSlotGroup reads the profile's selection for that tab,
 * locks the matching list buttons, then lays out and fills the visible slots. AddToSlot and
 * SlotButtonPress follow the player's picks, and SaveSlot writes the slot keys back to the
 * profile. Every branch compares the current tab panel's name with "Skill", "Ally" or "Item".
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotGroupControl : MonoBehaviour 
{
	/// <summary>
	/// Local width over which the visible slots are spread by the layout math in RefreshSlotGroup.
	/// </summary>
	private const float PANEL_WIDTH = 880;
	
	public GameObject selectButtonObject;
	public SelectItem selectItem;
	public SelectAlly selectAlly;
	public SelectSkill selectSkill;
	
	[SerializeField]
	private UITabHost	tabHost;
	
	private List<SlotButton> slotButtons;
	
	/// <summary>
	/// Only the first currentSlotLimit buttons are shown, searched by AddToSlot and collected for
	/// saving.
	/// </summary>
	private int currentSlotLimit = 4;
	
	[SerializeField]
	private InfoPanel infoPanel;
	public InfoPanel InfoPanel {
		get{ return infoPanel; }
		set{ infoPanel = value; }
	}
	
	public void Start()
	{
		slotButtons = new List<SlotButton>();
		
		// Four buttons are created once; tabs with a smaller limit hide the extras in
		// RefreshSlotGroup.
		for(int i = 0; i < 4; i++)
		{
			GameObject slotButtonObject = (GameObject) Instantiate(selectButtonObject);
			slotButtonObject.transform.parent = this.transform;
			slotButtonObject.transform.localScale = Vector3.one;
			SlotButton slotButton = slotButtonObject.GetComponentInChildren<SlotButton>();
			slotButton.pressHandler = new SlotButton.PressHandler(SlotButtonPress);
			slotButtons.Add(slotButton);
		}
		
		RefreshSlotGroup();
	}
	
	public void RefreshSlotGroup()
	{
		infoPanel.showInfo(false);
		
		List<string> selectedKeyList = new List<string>();
		Configuration conf = Manager.SpConfig;
		UserProfile user = Manager.UserProfileManager.GetSelectedProfile();
		
		// Each list entry already selected is flagged as in a slot and locked; a selection that
		// fills the limit locks the whole list.
		if(tabHost.CurrentTab.Panel.name == "Skill")
		{
			currentSlotLimit = user.SpSlotLimit;
			selectedKeyList = user.SelectedSP;
			conf = Manager.SpConfig;
			
			foreach(string key in selectedKeyList)
			{
				SelectButton itemButton = selectSkill.GetSelectedItemByKey(key);
				itemButton.inSlot = true;
				itemButton.LockButton(true);
			}
			
			if(currentSlotLimit == selectedKeyList.Count)
			{
				selectSkill.LockAllButton(true);
			}
		}
		else if(tabHost.CurrentTab.Panel.name == "Ally")
		{
			currentSlotLimit = user.SummonLimit;
			selectedKeyList = user.SelectedArmy;
			conf = Manager.ArmyUnitConfig;
			
			foreach(string key in selectedKeyList)
			{
				SelectButton itemButton = selectAlly.GetSelectedItemByKey(key);
				itemButton.inSlot = true;
				itemButton.LockButton(true);
			}
			
			if(currentSlotLimit == selectedKeyList.Count)
			{
				selectAlly.LockAllButton(true);
			}
		}
		else if(tabHost.CurrentTab.Panel.name == "Item")
		{
			if(user.GameMode == GamePlayMode.PVE)
			{
				currentSlotLimit = ItemConfiguration.PVE_ITEM_SLOT_LIMIT;
				selectedKeyList = user.ActivatedItem;
			}
			else
			{
				// The stored PvP list holds shared item keys ahead of the slot keys (see
				// SaveSlot); the first four are skipped here, so the list must hold at least four
				// entries.
				List<string> itemKeyList = user.SlotItemKey[(int)GamePlayMode.PVP];
				selectedKeyList = itemKeyList.GetRange(4, itemKeyList.Count - 4);
				
				currentSlotLimit = ItemConfiguration.PVP_ITEM_SLOT_LIMIT;
			}
			
			conf = Manager.ItemConfig;
			
			foreach(string key in selectedKeyList)
			{
				SelectButton itemButton = selectItem.GetSelectedItemByKey(key);
				itemButton.inSlot = true;
				itemButton.LockButton(true);
			}
			
			if(currentSlotLimit == selectedKeyList.Count)
			{
				selectItem.LockAllButton(true);
			}
		}

		// Each missing slot below four adds 80 units of padding per side. With a limit of 3,
		// padding is 80, usable width 720 and gap 240, so the slots centre at -240, 0 and 240.
		float paddingPanel = (4 - currentSlotLimit) * 80;
		float spaceGap = (PANEL_WIDTH - paddingPanel * 2.0f) / currentSlotLimit;
		
		for(int i = 0; i < 4; i++)
		{
			if(i < currentSlotLimit)
			{
				slotButtons[i].transform.parent.localPosition = new Vector3((spaceGap * (i + 0.5f)) - (PANEL_WIDTH - paddingPanel * 2.0f) / 2.0f, 0, 0);
				slotButtons[i].transform.parent.gameObject.SetActive(true);

				// Visible slots past the stored selection are cleared with a null definition.
				if(i < selectedKeyList.Count)
					slotButtons[i].SetupButton(conf, selectedKeyList[i]);
				else
					slotButtons[i].SetupButton(null);
			}
			else
			{
				slotButtons[i].transform.parent.localPosition = Vector3.zero;
				slotButtons[i].transform.parent.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Returns false if def is already in a visible slot or no slot is free; otherwise it fills the
	/// first empty slot. useSlotNo counts filled slots before this add, so at limit minus one this
	/// add takes the last free slot and the tab's list is locked.
	/// </summary>
	public bool AddToSlot(Definition def)
	{
		int freeSlotIdx = -1;
		int useSlotNo = 0;
		
		for(int i = 0; i < currentSlotLimit; i++)
		{
			if(slotButtons[i].Def == def)
			{
				return false;
			}
			if(slotButtons[i].Def == null && freeSlotIdx == -1)
			{
				freeSlotIdx = i;
			}
			else if(slotButtons[i].Def != null)
				useSlotNo++;
		}
		
		if(useSlotNo == currentSlotLimit - 1)
		{
			if(tabHost.CurrentTab.Panel.name == "Item")
			{
				selectItem.LockAllButton(true);
			}
			else if(tabHost.CurrentTab.Panel.name == "Ally")
			{
				selectAlly.LockAllButton(true);
			}
			else if(tabHost.CurrentTab.Panel.name == "Skill")
			{
				selectSkill.LockAllButton(true);
			}
		}
		
		if(freeSlotIdx != -1)
		{
			slotButtons[freeSlotIdx].SetupButton(def);
			
			return true;
		}
		
		return false;
	}
	
	public void SlotButtonPress(SlotButton slotButton)
	{
		// The Item tab also forwards the press to its list. On every tab, a slot holding a
		// definition clears that entry's in-slot flag and refreshes the list.
		infoPanel.showInfo(false);

		if(tabHost.CurrentTab.Panel.name == "Item")
		{
			Debug.Log("SlotButtonPress " + slotButton);
			selectItem.SlotButtonPress(slotButton);
			if(slotButton.Def != null)
			{
				selectItem.GetSelectedItemByKey(slotButton.Def.Key).inSlot = false;
				selectItem.Refresh();
			}
		}
		else if(tabHost.CurrentTab.Panel.name == "Ally")
		{
			if(slotButton.Def != null)
			{
				selectAlly.GetSelectedItemByKey(slotButton.Def.Key).inSlot = false;
				selectAlly.Refresh();
			}
		}
		else if(tabHost.CurrentTab.Panel.name == "Skill")
		{
			if(slotButton.Def != null)
			{
				selectSkill.GetSelectedItemByKey(slotButton.Def.Key).inSlot = false;
				selectSkill.Refresh();
			}
		}
	}
	
	/// <summary>
	/// Empty slots are skipped, so gaps close up: slots [A, empty, B] give [A, B].
	/// </summary>
	public List<string> GetSelectedSlotKeyList()
	{
		List<string> selectedList = new List<string>();
		
		for(int i = 0; i < currentSlotLimit; i++)
		{
			if(slotButtons[i].Def != null)
				selectedList.Add(slotButtons[i].Def.Key);
		}
		
		return selectedList;
	}
	
	public void SaveSlot()
	{
		List<string> selectedList = GetSelectedSlotKeyList();
		UserProfile user = Manager.UserProfileManager.GetSelectedProfile();
		if(tabHost.CurrentTab.Panel.name == "Skill")
		{
			user.SelectedSP = selectedList;
			user.SaveSelectedSP();
		}
		else if(tabHost.CurrentTab.Panel.name == "Ally")
		{
			user.SelectedArmy = selectedList;
			user.SaveSelectedArmy();
		}
		else if(tabHost.CurrentTab.Panel.name == "Item")
		{
			if(user.GameMode == GamePlayMode.PVE)
			{
				user.ActivatedItem = selectedList;
				user.SaveUsedItem();
			}
			else
			{
				// PvP keys are stored as the shared in-game item keys followed by the slot keys,
				// the layout RefreshSlotGroup reads back.
				List<string> itemKeyList = new List<string>();
				List<Definition> sharedInGameItemList = Manager.ItemConfig.GetSharedInGameItemList().ArrayToList();
				
				for(int i = 0; i < sharedInGameItemList.Count; i++)
				{
					itemKeyList.Add(sharedInGameItemList[i].Key);
				}
				
				itemKeyList.AddRange(selectedList);
				
				user.SlotItemKey[(int)GamePlayMode.PVP] = itemKeyList;
				Manager.UserProfileManager.GetSelectedProfile().SaveSlotItemKey();
			}
		}
	}
}
