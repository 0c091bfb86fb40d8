/*
 * Builds the skill picker: Start creates a button for each skill level in the profile except those
 * at level "-1", labels it with a computed damage total and calls Refresh. Pressing a button shows
 * its info and, when the slot group takes it, marks and locks the button. ValidateSelectPage
 * blocks leaving the page until at least one slot holds a skill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class SelectSkill : SelectPanel 
{
	
	[SerializeField]
	private GameObject selectButtonObject;
	
	[SerializeField]
	private SlotGroupControl slotGroupControl;
	
	#region Data	
	private List<SelectButton> selectButtons;
	#endregion
	
	public void Start()
	{
		base.TitleKey = "txt_SelectSkill";
		
		uiTabHost = NGUITools.FindInParents<UITabHost>(this.gameObject);
		
		UserProfileManager profileMgr = Manager.UserProfileManager;
		
		selectButtons = new List<SelectButton>();
		
		// A copy of the profile's SPLevel map is iterated, keyed by skill key.
		Dictionary<string, ObjectLevelDefinition> userLvDic = new Dictionary<string, ObjectLevelDefinition>(profileMgr.GetSelectedProfile().SPLevel);
		Configuration spConfig = Manager.SpConfig;
		
		foreach (KeyValuePair<string, ObjectLevelDefinition> levelEntry in userLvDic) {
			
			if(levelEntry.Value.LevelNum != "-1") {

				Definition def = spConfig.GetDefinitionByInternalKey(levelEntry.Key);
				
				GameObject go = (GameObject) Instantiate(selectButtonObject);
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				
				SelectButton button = go.GetComponentInChildren<SelectButton>();
				button.pressHandler = SelectButtonPressed;		
				button.SetupButton(def);
				
				button.SetupButton(def);
			
				float dmg = 0;	
		
				// Damage is summed over each damage key the level has, times the skill's hit count
				// at the same index: damages 10 and 5 with hit counts 3 and 2 give 10*3 + 5*2 =
				// 40. KEY_ATTACK_HIT_COUNT needs at least as many entries, and both values must
				// parse as floats.
				for (int j = 0; j < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; j++) {
					if (levelEntry.Value.HasAttribute(Manager.SpConfig.KEY_ATTACK_DAMAGE[j]))
						dmg += float.Parse(levelEntry.Value.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[j])) * float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[j]));
				}
				
				button.Labels[0].text = dmg.ToString();
				
				selectButtons.Add(button);
			}
		}
		
		gameObject.GetComponent<UITable>().Reposition();
		
		Refresh();
	}
	
	public override bool ValidateSelectPage()
	{
		if (slotGroupControl.GetSelectedSlotKeyList().Count >= 1)
			return true;
		
		// With no skill selected, shows a caution popup with only a blank confirm label, plays the
		// warning sound and returns false.
		Localization localization = Localization.instance;
		Hashtable parameters = new Hashtable();
		parameters.Add("Title", localization.Get("txt_SelectSkill"));
		parameters.Add("Message", localization.Get("txt_WarnSelectSkill"));
		parameters.Add("ConfirmButtonLabel", " ");
		parameters.Add("CloseButtonVisible", "False");
		parameters.Add("CancelButtonVisible", "False");
		parameters.Add("PopupIcon", "icon_caution");
		Manager.PopupManager.ShowPopup(PopupType.Message, null, parameters);
		Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning);
		return false;
	}
	
	public override void Refresh()
	{
		// Same layer rule as the item panel, keyed on the Skill tab: layer 2 unless that tab is
		// current.
		int layerIndex = 2;
		if(uiTabHost.CurrentTab != null && uiTabHost.CurrentTab.Panel.name == "Skill")
			layerIndex = LayerMask.NameToLayer("UI");
		
		foreach (SelectButton button in selectButtons)
		{
			button.gameObject.layer = layerIndex;
			if(button.inSlot)
			{
				button.LockButton(true);
			}
			else
			{
				button.LockButton(false);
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
		// Linear scan; null when no button has that key.
		foreach (SelectButton button in selectButtons)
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
		foreach (SelectButton button in selectButtons)
		{
			button.LockButton(isLock);
		}
	}
	
	public void SelectButtonPressed(SelectButton selectButton) 
	{
		slotGroupControl.InfoPanel.setupInfo(SelectionTab.Skill, selectButton.Def);
		slotGroupControl.InfoPanel.showInfo(true);
		
		// No quantity limit applies to skills; only AddToSlot decides.
		if (slotGroupControl.AddToSlot(selectButton.Def) == true) 
		{
			selectButton.inSlot = true;
			selectButton.LockButton(true);
			Debug.Log("add to slot " + selectButton.Def.Key);
		}
	}
}
