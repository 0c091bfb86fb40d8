/*
 * Builds the ally selection list and reacts to picks. Start walks a copy of the profile's army
 * levels and creates one SelectButton per owned unit, filling its life, attack or heal, and MP
 * labels. It then lays the buttons out with the UITable. Refresh sets each button's layer from the
 * current tab and its dimming from inSlot. A press shows the unit in the info panel and tries to
 * add it to the slot group.
 */
using System.Collections.Generic;
using UnityEngine;
using ex2D.Detail;
using ex2D;

public class SelectAlly : SelectPanel
{
	#region Inspector Variables

	[SerializeField]
	private GameObject selectButtonObject;

	[SerializeField]
	private SlotGroupControl slotGroupControl;
	#endregion Inspector Variables

	#region Constants

    private const string KEY_SPRITE_NAME_HEAL = "icon_heal";

	#endregion Constants

	#region Other Variables

	private List<SelectButton> selectButtons;

	#endregion Other Variables

	#region MonoBehaviour Methods

	public void Start()
	{
		TitleKey = "txt_SelectAlly";
        
		uiTabHost = NGUITools.FindInParents<UITabHost>(this.gameObject);

		UserProfileManager profileManager = Manager.UserProfileManager;

		selectButtons = new List<SelectButton>();
		
		GameObject buttonObject;
		Definition def;
		SelectButton button;
		// The loop enumerates a copy, so changes to the profile's dictionary while buttons are
		// built cannot break this enumeration.
		Dictionary<string, ObjectLevelDefinition> copyList = new Dictionary<string, ObjectLevelDefinition>(profileManager.GetSelectedProfile().AllArmyLevel);
		var ArmyConfig = Manager.ArmyUnitConfig;
		foreach (KeyValuePair<string, ObjectLevelDefinition> entry in copyList)
		{
			// Entries at level "-1", which UpgradePopup treats as locked, are skipped, as are keys
			// the army config does not report as units.
			if (entry.Value.LevelNum != "-1")
			{
				// exclude item
                if (Manager.ArmyUnitConfig.IsUnitKey(entry.Key))
                {
                    // Add to ally group.
                    def = ArmyConfig.GetDefinitionByInternalKey(entry.Key);
                    buttonObject = (GameObject)Instantiate(selectButtonObject);
                    buttonObject.transform.parent = this.transform;
                    buttonObject.transform.localScale = Vector3.one;
                    button = buttonObject.GetComponentInChildren<SelectButton>();
                    button.pressHandler = SelectButtonPressed;
                    button.SetupButton(def);
                    // The button prefab needs at least three labels: 0 for life, 1 for the attack
                    // value and 2 for MP cost. The second takes attackDamage, else rangeAtkDamage,
                    // else rangeHeal with the heal icon, and otherwise keeps its prefab text.
                    button.Labels[0].text = entry.Value.GetAttributeValue("maxLife");
                    if (entry.Value.GetAttributeValue("attackDamage") != null)
                    {
                        button.Labels[1].text = entry.Value.GetAttributeValue("attackDamage");
                    }
                    else if (entry.Value.GetAttributeValue("rangeAtkDamage") != null)
                    {
                        button.Labels[1].text = entry.Value.GetAttributeValue("rangeAtkDamage");
                    }
                    else if (entry.Value.GetAttributeValue("rangeHeal") != null)
                    {
                        button.AttributeIcon.spriteName = KEY_SPRITE_NAME_HEAL;
                        button.Labels[1].text = entry.Value.GetAttributeValue("rangeHeal");
                    }

                    button.Labels[2].text = def.GetAttributeValue("requireMP");
                    selectButtons.Add(button);
                }
			}
		}

		gameObject.GetComponent<UITable>().Reposition();

		Refresh();

	}

	#endregion MonoBehaviour Methods

	#region Inherited Methods

	public override void Refresh()
	{
		// Buttons sit on the UI layer only while the Ally tab is current and on layer 2 otherwise;
		// lock dimming follows inSlot.
		int layer = 2;
		if (uiTabHost.CurrentTab != null && uiTabHost.CurrentTab.Panel.name == "Ally")
		{
			layer = LayerMask.NameToLayer("UI");
		}

		foreach (SelectButton sb in selectButtons)
		{
			sb.gameObject.layer = layer;

            if (sb.inSlot)
            {
                sb.LockButton(true);
            }
            else
            {
                sb.LockButton(false); 
            }
		}
	}

	/// <summary>
	/// Changes only the dimming, not inSlot, so the next Refresh restores each button's state.
	/// </summary>
	public void LockAllButton( bool isLock)
	{
		foreach( SelectButton sb in selectButtons){
			sb.LockButton(isLock);
		}
	}

	/// <summary>
	/// Linear search by definition key; returns null when no button matches.
	/// </summary>
	public SelectButton GetSelectedItemByKey( string itemKey)
	{
		foreach (SelectButton sb in selectButtons)
		{
			if (sb.Def.Key == itemKey)
			{
				return sb;
			}
		}

		return null;
	}

	/// <summary>
	/// The info panel is shown on every press, but the button is marked and dimmed only when
	/// AddToSlot accepts the definition.
	/// </summary>
	public void SelectButtonPressed(SelectButton selectButton){
		slotGroupControl.InfoPanel.setupInfo(SelectionTab.Ally, selectButton.Def);
		slotGroupControl.InfoPanel.showInfo(true);

		if(slotGroupControl.AddToSlot(selectButton.Def)){
			selectButton.inSlot = true;
			selectButton.LockButton(true);
			Debug.Log("add to slot " + selectButton.Def.Key);
		}
	}
	#endregion
}
