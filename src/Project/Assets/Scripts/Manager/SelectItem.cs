/*
 * Builds the item picker: Start fills selectableItem with a count per item key for the current
 * game mode, creates a SelectButton for each entry in buttonDict and calls Refresh. Pressing a
 * button shows its info and tries to slot the item; in PVE a successful add takes one from the
 * count and locks the button, and SlotButtonPress gives one back. Both dictionaries are created in
 * Start, which the other methods depend on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class SelectItem : SelectPanel 
{
	
	[SerializeField]
	private GameObject selectButtonObject;
	
	[SerializeField]
	private SlotGroupControl slotGroupControl;
	
	#region Data
	private Dictionary<string , SelectButton> buttonDict;
	private Dictionary<string , Int32> selectableItem;  // key is def.key, value is qty
	private List<string> originalSelectItemKey;
	#endregion
	
	public void Start()
	{
		
		base.TitleKey = "txt_SelectItem";
		
		// Refresh reads CurrentTab from this host.
		uiTabHost = NGUITools.FindInParents<UITabHost>(this.gameObject);
		
		ItemConfiguration itemConfig = Manager.ItemConfig;
		UserProfileManager profileMgr = Manager.UserProfileManager;
		
		buttonDict = new Dictionary<string, SelectButton>();
		selectableItem = new Dictionary<string, Int32>();
		
		switch (profileMgr.GetSelectedProfile().GameMode) 
		{
		case GamePlayMode.PVE:
			AddBeforeGameToSelectableList(profileMgr.GetSelectedProfile().GameMode);	
			// Each activated key takes one from its count, once per occurrence: a count of 3 with
			// the key listed twice leaves 1, and a count of 0 goes to -1.
			originalSelectItemKey = profileMgr.GetSelectedProfile().ActivatedItem;
						
			// reduce qty from avaliable qty list
			foreach (string key in originalSelectItemKey)
				if (selectableItem.ContainsKey(key)) selectableItem[key] --;		
			break;
			
		case GamePlayMode.PVP:
		case GamePlayMode.FakePVP:
			
			// copy pvp item qty list to selectable item 
			Dictionary<string, int> pvpItemDict = new Dictionary<string, int>(profileMgr.GetSelectedProfile().InGameItemQty);
			
			// Every PVP in-game item is listed with its profile quantity; a key missing from
			// InGameItemQty makes the indexer throw, and a duplicate key makes Add throw.
			List<Definition> itemDefList = Extensions.ArrayToList<Definition>(itemConfig.GetPVPInGameItemList());
			
			for (int i = 0; i < itemDefList.Count; i++) {
				selectableItem.Add(itemDefList[i].Key, pvpItemDict[itemDefList[i].Key]);
			}
			break;
		default:
			break;
		}
		
		foreach (KeyValuePair<string, int> entry in selectableItem)
		{
			Definition def = itemConfig.GetDefinitionByInternalKey(entry.Key);
			GameObject go = (GameObject) Instantiate(selectButtonObject);
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			
			SelectButton button = go.GetComponentInChildren<SelectButton>();
			button.pressHandler = SelectButtonPressed;		
			button.SetupButton(def);
			
			// Counts can be negative after the PVE subtraction, so the label is clamped: -1 shows
			// as "x 0".
			button.Labels[0].text = "x " + System.Math.Max(0, entry.Value);
			
			buttonDict.Add(entry.Key, button);
		}
	
		gameObject.GetComponent<UITable>().Reposition();
		
		Refresh();
	}
	
	private void AddBeforeGameToSelectableList(GamePlayMode gameMode) {
		// Any mode but PVE reads the PVP column; an item is offered only when that attribute is
		// the string "1", with its count from BeforeGameItemQty.
		string gameModeKey = gameMode == GamePlayMode.PVE ? "PVE" : "PVP";
		
		List<Definition> defList = Extensions.ArrayToList<Definition>(Manager.ItemConfig.BeforeItemList);
		
		for (int i = 0; i < defList.Count; i++) {
			if ((string) defList[i].AttributeMap[gameModeKey] == "1")
				selectableItem.Add(defList[i].Key, Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty[defList[i].Key]);
		}
	}
	
	public override void Refresh() 
	{
		// Layer 2 unless the Item tab is current, so only the current tab's buttons sit on the UI
		// layer.
		int layerIndex = 2;
		if(uiTabHost.CurrentTab != null && uiTabHost.CurrentTab.Panel.name == "Item")
			layerIndex = LayerMask.NameToLayer("UI");
		
		foreach (SelectButton button in buttonDict.Values)
		{
			button.gameObject.layer = layerIndex;
			if (button.inSlot == true)
			{
				button.LockButton(true);
			}
			else
			{
				button.LockButton(false);
			}
		}
	}
	
	public void SelectButtonPressed(SelectButton selectButton) 
	{
		slotGroupControl.InfoPanel.setupInfo(SelectionTab.Item, selectButton.Def);
		slotGroupControl.InfoPanel.showInfo(true);
		
		// The count check comes first, so AddToSlot is never tried for an item with none left; in
		// PVP the count is not reduced, so the item can be added as often as the slot group
		// accepts.
		if (selectableItem[selectButton.Def.Key] > 0 && slotGroupControl.AddToSlot(selectButton.Def) == true) 
		{
			Debug.Log("add to slot " + selectButton.Def.Key);
			
			if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE) {
				selectableItem[selectButton.Def.Key] --;
				buttonDict[selectButton.Def.Key].Labels[0].text = "x " + selectableItem[selectButton.Def.Key];
				
				selectButton.inSlot = true;
				selectButton.LockButton(true);		
			}
		}
	}
	
	/// <summary>
	/// Gets the selected item by key.
	/// </summary>
	/// <returns>
	/// The selected item by key.
	/// </returns>
	/// <param name='itemKey'>
	/// Item key.
	/// </param>
	public SelectButton GetSelectedItemByKey(string itemKey)
	{
		foreach (SelectButton button in buttonDict.Values)
		{
			if (button.Def.Key == itemKey)
			{
				return button;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Locks all button.
	/// </summary>
	/// <param name='isLock'>
	/// If set to <c>true</c> is lock.
	/// </param>
	public void LockAllButton(bool isLock)
	{		
		foreach (SelectButton button in buttonDict.Values)
		{
			button.LockButton(isLock);
		}
	}

	public void SlotButtonPress(SlotButton slotButton)
	{
		// Returns one to the count in PVE only; an empty slot (null Def) is ignored, and the key
		// must be in both dictionaries or the indexers throw.
		if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE && slotButton.Def != null) {
			selectableItem[slotButton.Def.Key] ++;
		
			SelectButton button = buttonDict[slotButton.Def.Key];
			button.Labels[0].text = "x " + selectableItem[slotButton.Def.Key];
			button.inSlot = false;
		}
	}
}
