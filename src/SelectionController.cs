/*
 * Drives a three-step pre-game picker in which the player fills slots with allies, then skills,
 * then items (a PVE or PVP variant), with currentTab holding the step. For each step, ReloadSlot
 * builds the upper slots from the profile's saved keys and ReloadTable builds the lower table from
 * the profile's owned entries. LockAllSelectedCell and a full-slot check then lock table cells.
 * Slot and cell clicks move definitions between the two controllers. Next and Back save the slots
 * to the profile through SaveSlotToProfile before switching tab and rebuilding, and they leave the
 * scene past the last or first step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectionController : MonoBehaviour {

	private const float COUNT_DOWN_LIMIT = 10.0f;

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel stageLabel;
	
	[SerializeField]
	private UILabel countDownMessage;
	
	[SerializeField]
	private SlotController slotController;
	
	[SerializeField]
	private SelectTableController tableController;
	
	[SerializeField]
	private UIButtonEventDispatcher backButtonDispatcher;
	
	[SerializeField]
	private UIButtonEventDispatcher nextButtonDispatcher;

	[SerializeField]
	private InfoPanel infoPanel;

	private UserProfile currentProfile;
	/// <summary>
	/// The current step. Every reload, save and button handler reads it, and only the Next and Back
	/// handlers change it.
	/// </summary>
	public SelectionTab currentTab = SelectionTab.Ally;

	/// <summary>
	/// Turned off for half a second after Escape triggers Back, so further Escape presses in that
	/// time are ignored.
	/// </summary>
	bool canUseBackButton = true;

	// Use this for initialization
	void Start () 
	{
		currentProfile = Manager.UserProfileManager.GetSelectedProfile ();

		// The title key is "txt_Select" plus the enum name, e.g. "txt_SelectAlly" for the Ally
		// tab; the same line rebuilds the title after every tab change.
		titleLabel.text = Localization.instance.Get ("txt_Select" + System.Enum.GetName (typeof(SelectionTab), currentTab));
		string dungeonKey = Manager.DungeonConfig.getDungeonSetting (currentProfile.CurrentDungeon).GetAttributeValue ("nameKey");
		int stageLevel = Manager.DungeonConfig.GetStageLevel (currentProfile.CurrentDungeon, currentProfile.CurrentStage);
		// The stage number is shown only in PVE; other modes hide the label.
		if (Manager.UserProfileManager.GetSelectedProfile ().GameMode == GamePlayMode.PVE) {
			stageLabel.text = Localization.instance.Get ("txt_StageNum") + " " + stageLevel;
		} else {
			stageLabel.enabled = false;
		}


		// check back event handler
		if (backButtonDispatcher != null) {
			backButtonDispatcher.ClickHandler += HandleBackButtonClick;
		}

		// check next event handler
		if (nextButtonDispatcher != null) {
			nextButtonDispatcher.ClickHandler += HandleNextButtonClick;
		}

		// Slots must exist before LockAllSelectedCell, which walks slotList and looks up each
		// filled slot's cell in the table built on the next line.
		ReloadSlot ();	// 設定上方欄位
		ReloadTable ();	// 設定下方可選取之技能或玩具
		LockAllSelectedCell ();	// 鎖定已選取項目，防無限選取
		// When the saved selections already fill every slot, the whole table is locked so no
		// further cell can be picked.
		if (slotController.emptySlotCount == 0) {
			tableController.LockAllCells ();
			Debug.Log ("emptySlotCount:" + slotController.emptySlotCount);
		}

		// The info panel opens on the "G01" ally definition; going Back to the Ally tab uses the
		// same key.
		Definition def = Manager.ArmyUnitConfig.GetDefinitionByInternalKey ("G01");
		infoPanel.setupInfo(SelectionTab.Ally, def);
	}


	private void Update() 
	{
		// run M3WrapperCS function every frame
		if (!Manager.PopupManager.IsShowing) {
			Manager.M3Wrapper.GetCreditsAndMessages ();
		}

		// check android back button
		if (Input.GetKeyDown (KeyCode.Escape) && canUseBackButton) {
			// The popup manager gets the key first. Only when it returns false does Escape act as
			// the Back button, after which the key is blocked for 0.5 seconds.
			if (!Manager.PopupManager.HandleBackButtonDown()){
				HandleBackButtonClick (null);
				StartCoroutine(BlockBackButton (0.5f));
			}
		}
	}

	/// <summary>
	/// Coroutine that turns canUseBackButton off for the given number of seconds and then back on.
	/// </summary>
	private IEnumerator BlockBackButton(float second) {
		canUseBackButton = false;
		yield return new WaitForSeconds (second);
		canUseBackButton = true;
	}

	/// <summary>
	/// For each filled slot, marks the table cell with the same definition as held in a slot and
	/// locks it. The cell from FindCellWithDef is used without a null check, so every slot
	/// definition must have a cell in the current table.
	/// </summary>
	private void LockAllSelectedCell() {
		foreach (Slot slot in slotController.slotList) {
			if(slot.Def != null) {
				SelectTableCell cell = tableController.FindCellWithDef(slot.Def);
				cell.selectInSlot = true;
				cell.LockCell (true);
			}
		}
	}
	
	/// <summary>
	/// Picks the definition source for the current tab and hands it to the table with
	/// HandlerCellClicked as the click callback. Item and PVPItem share one builder, which branches
	/// on the profile's game mode.
	/// </summary>
	private void ReloadTable() {
		List<Definition> cellDefinitionList = new List<Definition>();
		switch (currentTab) {
		case SelectionTab.Ally:
			cellDefinitionList = getAllyCellDefinitionList ();
			break;
			
		case SelectionTab.Skill:
			cellDefinitionList = getSkillCellDefinitionList ();
			break;
			
		case SelectionTab.Item:
		case SelectionTab.PVPItem:
			cellDefinitionList = getItemCellDefinitionList ();
			break;
		}
		tableController.AddCells (currentTab, cellDefinitionList, HandlerCellClicked);
	}
	
	/// <summary>
	/// Chooses the config, saved key list and slot count for the current tab, then builds a list of
	/// exactly slotLimit entries (null for an empty slot) for the slot controller.
	/// </summary>
	private void ReloadSlot() {
		List<Definition> defList = new List<Definition>();
		List<string> selectedKeys =  new List<string>();
		int slotLimit = 1;
		Configuration finalConfig = Manager.ArmyUnitConfig;

		switch (currentTab) {
		case SelectionTab.Ally:
			finalConfig = Manager.ArmyUnitConfig;
			selectedKeys = currentProfile.SelectedArmy;
			slotLimit = currentProfile.SummonLimit;
			break;
			
		case SelectionTab.Skill:
			finalConfig = Manager.SpConfig;
			selectedKeys = currentProfile.SelectedSP;
			slotLimit = currentProfile.SpSlotLimit;
			break;
			
		case SelectionTab.PVPItem:
			finalConfig = Manager.ItemConfig;
			List<string> allItem = currentProfile.SlotItemKey [(int)GamePlayMode.PVP];
			// Only entries from index 4 on become PVP item slots, so this list needs at least four
			// entries or GetRange throws. SaveSlotToProfile writes the shared in-game item keys
			// ahead of the selected ones.
			selectedKeys = allItem.GetRange(4, allItem.Count - 4);
			slotLimit = ItemConfiguration.PVP_ITEM_SLOT_LIMIT;
			break;
        case SelectionTab.Item:
			finalConfig = Manager.ItemConfig;
			selectedKeys = currentProfile.ActivatedItem;
			slotLimit = ItemConfiguration.PVE_ITEM_SLOT_LIMIT;
            break;
		}
		
		defList = getSlotDefinitionList(finalConfig, selectedKeys, slotLimit);
		
		slotController.AddSlots(currentTab, defList, HandlerSlotClicked);
	}
	
	// Must return a definition list for slot controller
	private List<Definition> getSlotDefinitionList(Configuration config, List<string> selectedKeys, int slotLimit) {
		List<Definition> defList = new List<Definition>();
		// Pads or trims the result to slotLimit entries. With slotLimit 3 and keys ["A"], the
		// result is [def A, null, null]; keys past slotLimit are dropped.
		for (int i = 0; i < slotLimit; i ++) {
			if (i > selectedKeys.Count - 1) {
				defList.Add(null);
			} else {
				defList.Add(config.GetDefinitionByInternalKey(selectedKeys[i]));
			}
		}
		
		return defList;
	}
	
	// used to config ally definition map for cell controller
	private List<Definition> getAllyCellDefinitionList()
	{
		List<Definition> definitionList = new List <Definition>();
		// Iterates over a copy of AllArmyLevel, skipping entries at level "-1" and keys that are
		// not unit keys.
		Dictionary<string, ObjectLevelDefinition> tempArmyLevel = new Dictionary<string, ObjectLevelDefinition>(currentProfile.AllArmyLevel);

		Configuration config = Manager.ArmyUnitConfig;
		foreach (KeyValuePair<string, ObjectLevelDefinition> pair in tempArmyLevel) {
			if (pair.Value.LevelNum != "-1" && Manager.ArmyUnitConfig.IsUnitKey(pair.Key)) {
				Definition def = config.GetDefinitionByInternalKey (pair.Key);

				string attributeValue = string.Empty;

				// Copies the profile's level values into the definition's AttributeMap under the
				// same attribute name, so the table shows leveled stats. The attribute named by
				// "upgradeAttribute" wins; otherwise the first present of attackDamage,
				// rangeAtkDamage and rangeHeal is used. maxLife is copied separately below.
				if(def.AttributeMap["upgradeAttribute"] != null && pair.Value.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null) {
					Debug.Log ("getAllyCellDefinitionList:" + def.AttributeMap["upgradeAttribute"] + " " + pair.Value.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) );
					attributeValue =  pair.Value.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
					if (def.AttributeMap[(string)def.AttributeMap["upgradeAttribute"]] == null) {
						def.AttributeMap.Add((string)def.AttributeMap["upgradeAttribute"], attributeValue);
					} else {
						def.AttributeMap[(string)def.AttributeMap["upgradeAttribute"]] = attributeValue;
					}
				} else if (pair.Value.GetAttributeValue("attackDamage") != null) {
					attributeValue = pair.Value.GetAttributeValue("attackDamage");
					if (def.AttributeMap["attackDamage"] == null) {
						def.AttributeMap.Add("attackDamage", attributeValue);
					} else {
						def.AttributeMap["attackDamage"] = attributeValue;
					}
				} else if (pair.Value.GetAttributeValue("rangeAtkDamage") != null){
					attributeValue =  pair.Value.GetAttributeValue("rangeAtkDamage");
					if (def.AttributeMap["rangeAtkDamage"] == null) {
						def.AttributeMap.Add("rangeAtkDamage", attributeValue);
					} else {
						def.AttributeMap["rangeAtkDamage"] = attributeValue;
					}
				} else if (pair.Value.GetAttributeValue("rangeHeal") != null){
					attributeValue =  pair.Value.GetAttributeValue("rangeHeal");
					if (def.AttributeMap["rangeHeal"] == null) {
						def.AttributeMap.Add("rangeHeal", attributeValue);
					} else {
						def.AttributeMap["rangeHeal"] = attributeValue;
					}
				}

				if (pair.Value.GetAttributeValue("maxLife") != null){
					attributeValue =  pair.Value.GetAttributeValue("maxLife");
					if (def.AttributeMap["maxLife"] == null) {
						def.AttributeMap.Add("maxLife", attributeValue);
					} else {
						def.AttributeMap["maxLife"] = attributeValue;
					}
				}

				definitionList.Add(def);
			}
		}


		return definitionList;
	}
	
	// used to config skill definition map for cell controller
	private List<Definition> getSkillCellDefinitionList()
	{
		List<Definition> definitionList = new List <Definition>();
		// Iterates over a copy of SPLevel, skipping entries at level "-1".
		Dictionary<string, ObjectLevelDefinition> tempSPLevel = new Dictionary<string, ObjectLevelDefinition>(currentProfile.SPLevel);
		Configuration config = Manager.SpConfig;

		foreach (KeyValuePair<string, ObjectLevelDefinition> pair in tempSPLevel) {
			if (pair.Value.LevelNum != "-1") {
				Definition def = config.GetDefinitionByInternalKey (pair.Key);

				float attributeValue = 0f;
				// When the skill names an upgradeAttribute that the profile has, that value is
				// parsed to float and stored back as a string under the same name.
				if(def.AttributeMap["upgradeAttribute"] != null && pair.Value.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null) {
					attributeValue = float.Parse(pair.Value.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]));
					if (def.AttributeMap[(string)def.AttributeMap["upgradeAttribute"]] == null) {
						def.AttributeMap.Add((string)def.AttributeMap["upgradeAttribute"], attributeValue.ToString());
					} else {
						def.AttributeMap[(string)def.AttributeMap["upgradeAttribute"]] = attributeValue.ToString();
					}
				} else {
					// Otherwise each damage key present in the definition gets a running total of
					// profile damage times the definition's hit count at that index, so later keys
					// hold the cumulative sum. For example, damages 10 and 5 with hit counts 2 and
					// 3 store "20" and then "35". float.Parse throws when a value is missing or
					// not numeric.
					for(int i = 0; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i ++) {
						if(def.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[i]] != null) {
							attributeValue += float.Parse(pair.Value.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]))  * float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[i]));
							if (def.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[i]] == null) {
								def.AttributeMap.Add(Manager.SpConfig.KEY_ATTACK_DAMAGE[i], attributeValue.ToString());
							} else {
								def.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[i]] = attributeValue.ToString();
							}
						}
					}
				}

				definitionList.Add(def);
			}
		}
		
		return definitionList;
	}
	
	// used to config item definition map for cell controller
	private List<Definition> getItemCellDefinitionList()
	{
		List<Definition> definitionList = new List <Definition>();
		ItemConfiguration config = Manager.ItemConfig;
		// Maps each item key to the quantity shown in the table.
		Dictionary<string, int> selectableItem = new Dictionary<string, int>();
		
		if(currentProfile.GameMode == GamePlayMode.PVE) {
			// In PVE, these are the before-game items enabled for PVE, each reduced by one for
			// every time its key appears in ActivatedItem; for example, owned 3 and activated once
			// shows 2.
			AddBeforeGameToSelectableList(selectableItem, currentProfile.GameMode);
			foreach(string key in currentProfile.ActivatedItem) {
				if(selectableItem.ContainsKey(key)) { 
					selectableItem [key] --;
				}
			}
		} else {
			// In PVP, these are the PVP in-game items with their quantities from InGameItemQty.
			// Each item key must be in that map, or the Dictionary indexer throws
			// KeyNotFoundException.
			Dictionary<string, int> qtyMap = new Dictionary<string, int>(currentProfile.InGameItemQty);
			List<Definition> inGameItemList = Extensions.ArrayToList(config.GetPVPInGameItemList ());
			for(int i = 0; i < inGameItemList.Count; i ++) {
				selectableItem.Add(inGameItemList[i].Key, qtyMap[inGameItemList[i].Key]);
			}
		}
		
		foreach(KeyValuePair<string, int> pair in selectableItem) { 
			Definition def = config.GetDefinitionByInternalKey(pair.Key);
			// The quantity is stored under "qty" as an int, whereas the ally and skill builders
			// store strings.
			if (def.AttributeMap["qty"] == null) {
				def.AttributeMap.Add("qty", pair.Value);
			} else {
				def.AttributeMap["qty"] = pair.Value;
			}
			definitionList.Add(def);
		}
		
		return definitionList;
	}
	
	// 將預選清單存入未分配物品中
	private void AddBeforeGameToSelectableList(Dictionary<string, int> selectableItem, GamePlayMode gameMode) {
		// An item is included when its attribute named "PVE" or "PVP" equals the string "1"; its
		// quantity comes from BeforeGameItemQty, which must contain that key.
		string gameModeVal = gameMode == GamePlayMode.PVE ? "PVE" : "PVP";
		List<Definition> beforeitemList = Extensions.ArrayToList(Manager.ItemConfig.BeforeItemList);
		for(int i = 0; i < beforeitemList.Count; i ++) {
			if((string)beforeitemList[i].AttributeMap[gameModeVal] == "1") {
				selectableItem.Add (beforeitemList[i].Key, currentProfile.BeforeGameItemQty[beforeitemList[i].Key]);
			}
		}
	}
	
	// 存已選擇清單回玩家屬性
	private int SaveSlotToProfile() {
		// Keys of the filled slots in slot order; empty slots leave no gap.
		List<string> selectedKeyList = slotController.GetSelectedSlotKeyList ();
		switch (currentTab) {
		case SelectionTab.Ally:
			Debug.Log("SaveSlotToProfile:Ally");
			currentProfile.SelectedArmy = selectedKeyList;
			currentProfile.SaveSelectedArmy ();
			break;
			
		case SelectionTab.Skill:
			Debug.Log("SaveSlotToProfile:Skill");
			currentProfile.SelectedSP = selectedKeyList;
			currentProfile.SaveSelectedSP();
			break;
        case SelectionTab.Item:
           Debug.Log("SaveSlotToProfile:Item");
			currentProfile.ActivatedItem = selectedKeyList;
			currentProfile.SaveUsedItem();
           break;
			
		case SelectionTab.PVPItem:
			Debug.Log("SaveSlotToProfile:PVPItem");
			// PVP slot keys are stored as the shared in-game item keys followed by the selected
			// keys; ReloadSlot reads the PVPItem slots from index 4 of this list.
			List<string> itemKeyList = new List<string>();
			List<Definition> shareItemlist = Extensions.ArrayToList(Manager.ItemConfig.GetSharedInGameItemList());
			for(int i = 0; i < shareItemlist.Count; i ++) {
				itemKeyList.Add(shareItemlist[i].Key);
			}
			itemKeyList.AddRange(selectedKeyList);
			currentProfile.SlotItemKey[(int)GamePlayMode.PVP] = itemKeyList;
			currentProfile.SaveSlotItemKey();
			break;
		}
		// Returns the number of filled slots; the Next handler refuses to leave Ally or Skill when
		// it is zero.
		return selectedKeyList.Count;
	}

	// called when a slot is clicked
	private void HandlerSlotClicked (Slot sender) 
	{
		// Shows the removed definition in the info panel, unmarks its table cell (which may be
		// absent from the current table), empties the slot, and unlocks the cells not held by a
		// slot if space was freed.
		infoPanel.setupInfo (currentTab, sender.Def);
		infoPanel.showInfo (false);
		SelectTableCell cell = tableController.FindCellWithDef (sender.Def);
		if (cell != null) {
			cell.selectInSlot = false;
		}
		slotController.ClearSlot (sender);
	
		if (slotController.emptySlotCount > 0) {
			tableController.UnlockAllUnselectedCells ();
		}
	}
	
	// called when a cell is clicked
	private void HandlerCellClicked (SelectTableCell sender) 
	{
		// Adds the clicked definition to the first empty slot; AddToEmptySlot does nothing if the
		// definition is already slotted or no slot is empty. Once no empty slot remains, the whole
		// table is locked.
		infoPanel.setupInfo (currentTab, sender.Def);
		infoPanel.showInfo (true);
		slotController.AddToEmptySlot (sender.Def);

		if (slotController.emptySlotCount == 0) {
			tableController.LockAllCells ();
		}
	}

	private void HandleBackButtonClick (GameObject sender) 
	{
		// Saves the current tab's slots first, so going back keeps the selection.
		SaveSlotToProfile ();
		Definition infoDef = null;
		switch (currentTab) {
		// From Ally, Back leaves the scene. Skill steps back to Ally and either item tab steps
		// back to Skill, each rebuilding with a default info definition.
		case SelectionTab.Ally:
			CompleteSelectInPVP();
			Manager.SceneManager.OnClickBack();
			return;
		case SelectionTab.Skill:
			currentTab = SelectionTab.Ally;
			infoDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey ("G01");
			break;
		case SelectionTab.PVPItem:
		case SelectionTab.Item:
			currentTab = SelectionTab.Skill;
			infoDef = Manager.SpConfig.GetDefinitionByInternalKey("HEROSP01");
			break;
		}

		if (infoDef != null) {
			infoPanel.setupInfo(currentTab, infoDef);
		}
		// Rebuilds the slots and table for the new tab and relocks them the same way Start does.
		slotController.RemoveAllSlots ();
		ReloadSlot ();	
		ReloadTable ();	
		LockAllSelectedCell ();
		if (slotController.emptySlotCount == 0) {
			tableController.LockAllCells ();
		}
		titleLabel.text = Localization.instance.Get ("txt_Select" + System.Enum.GetName (typeof(SelectionTab), currentTab));
	}
	
	private void HandleNextButtonClick (GameObject sender) 
	{
		infoPanel.showInfo (false);
		// Saving comes before the checks below, so an empty selection is still written to the
		// profile even when the popup blocks advancing.
		int selectedKeyCount = SaveSlotToProfile ();
		Definition infoDef = null;
		switch (currentTab) {
		case SelectionTab.Ally:	// 沒選英雄禁止遊戲
			if (selectedKeyCount < 1) {
				Manager.PopupManager.ShowPopup(Manager.PopupConfig.GetMessageSettingHash("selectAlly"));
				return;
			}
			currentTab = SelectionTab.Skill;
			LockAllSelectedCell ();
			infoDef = Manager.SpConfig.GetDefinitionByInternalKey("HEROSP01");
			break;
		case SelectionTab.Skill:	// 沒有技能防禁止遊戲
			if (selectedKeyCount < 1) {
				Manager.PopupManager.ShowPopup(Manager.PopupConfig.GetMessageSettingHash("selectSkill"));
				return;
			}

			// Skill advances to Item in PVE and to PVPItem otherwise; Next on either item tab
			// leaves the scene.
			if(currentProfile.GameMode == GamePlayMode.PVE) {
				currentTab = SelectionTab.Item;
			} else {
				currentTab = SelectionTab.PVPItem;
			}
           
			LockAllSelectedCell ();
			infoDef = Manager.ItemConfig.GetDefinitionByInternalKey("BI01");
			break;
		case SelectionTab.Item:
			Manager.SceneManager.OnClickContinue();
			return;

		case SelectionTab.PVPItem:
			CompleteSelectInPVP();
			Manager.SceneManager.OnClickContinue();
			return;
		}

		if (infoDef != null) {
			infoPanel.setupInfo(currentTab, infoDef);
		}
		// Unlike Back, no RemoveAllSlots call is made here; AddSlots removes the old slots itself.
		ReloadSlot ();	
		ReloadTable ();	
		LockAllSelectedCell ();
		if (slotController.emptySlotCount == 0) {
			tableController.LockAllCells ();
		}
		titleLabel.text = Localization.instance.Get ("txt_Select" + System.Enum.GetName (typeof(SelectionTab), currentTab));
	}

	private void CompleteSelectInPVP() {
	}

	private void UpdateCountDown(float value) {
	}

	public void CompleteCountDown() {
	}
	
}
