/*
 * Caches references to in-game HUD objects and finds a specific control button on request.
 * FindGameObject fills any unset core reference (game core, its UnitManager, UI root, UI camera)
 * by scene lookup, then re-finds the control groups under names chosen by the profile's layout
 * setting. Each Get…Object method searches its group's children for the button whose index or side
 * matches, returning null when the group or a match is missing, and GetUIObjectByNameString picks
 * among them by a type string.
 */
using UnityEngine;

public class InGameObjectCollector : MonoBehaviour {
    public UnitManager unitManager;
    public GameObject gameCore;
	public GameObject skillGroup;
	public GameObject summonGroup;
	public GameObject slotItemGroup;
	public GameObject mpButtonObject;
	public GameObject moveControlGroup;
	public GameObject controlDragPanel;
	public InGamePanel ingamePanel;
	public UIRoot uiRoot;
	public Camera mainUICamera;
	// Use this for initialization
	void Start (){
        FindGameObject();
    }
    /// <summary>
    /// Order matters: unitManager needs gameCore, mainUICamera needs uiRoot, and controlDragPanel
    /// needs skillGroup; the five group lookups run on every call, unlike the guarded ones above.
    /// </summary>
    public void FindGameObject(){
        if (!gameCore){
            gameCore = GameObject.Find("GameCore");
        }
        if (!unitManager){
            unitManager = gameCore.GetComponent<UnitManager>();
        }
        if (!uiRoot){
            uiRoot = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();
        }
        if (!mainUICamera){
            mainUICamera = uiRoot.GetComponentInChildren<Camera>();
        }
		// LayoutSetting cast to int indexes each GlobalConfig name array, so each layout has its
		// own set of object names.
		skillGroup = GameObject.Find (GlobalConfig.GAMEOBJ_SKILLCONTROL[(int)Manager.UserProfileManager.LayoutSetting]);
		summonGroup = GameObject.Find (GlobalConfig.GAMEOBJ_SUMMONCONTROL[(int)Manager.UserProfileManager.LayoutSetting]);
		mpButtonObject = GameObject.Find (GlobalConfig.GAMEOBJ_MP_BUTTON[(int)Manager.UserProfileManager.LayoutSetting]);
		moveControlGroup = GameObject.Find (GlobalConfig.GAMEOBJ_MOVECONTROL[(int)Manager.UserProfileManager.LayoutSetting]);
		slotItemGroup = GameObject.Find (GlobalConfig.GAMEOBJ_SLOT_ITEM[(int)Manager.UserProfileManager.LayoutSetting]);
		// The drag panel is taken to be the skill group's direct parent.
		controlDragPanel = skillGroup.transform.parent.gameObject;
		ingamePanel	= mainUICamera.GetComponentInChildren<InGamePanel>();
		
	}
	public GameObject GetSkillButtonObject (int index) {
		if (skillGroup) {
			// GetComponentsInChildren skips inactive objects by default; if two buttons share an
			// index, the first found is returned.
			SkillButton[] skillButtons=skillGroup.GetComponentsInChildren<SkillButton>();
			foreach (SkillButton skillButton in skillButtons){
				if (skillButton.spIndex==index){
					return skillButton.gameObject;
				}
			}	
		}
		return null;
	}
	public GameObject GetSummonButtonObject (int index) {
		if (summonGroup) {
			SummonButton[] summonButtons=summonGroup.GetComponentsInChildren<SummonButton>();
			foreach (SummonButton summonButton in summonButtons){
				if (summonButton.summonIndex==index){
					return summonButton.gameObject;
				}
			}
		}
		return null;
	}

	public GameObject GetItemPanelObject () {
		if (slotItemGroup) {
				// The item panel is the slot item group's grandparent.
				return slotItemGroup.transform.parent.parent.gameObject;
		}
		return null;
	}

	public GameObject GetSlotItemButtonObject (int index) {
		if (slotItemGroup) {
			SlotItemButton[] slotItemButtons=slotItemGroup.GetComponentsInChildren<SlotItemButton>();
			foreach (SlotItemButton slotItemButton in slotItemButtons){
				if (slotItemButton.buttonIndex==index){
					return slotItemButton.gameObject;
				}
			}
		}
		return null;
	}	

	public GameObject GetMoveControlButtonObject (bool isLeft) {
		if (moveControlGroup) {
			HeroControlButton[] moveButtons=moveControlGroup.GetComponentsInChildren<HeroControlButton>();
			foreach (HeroControlButton moveButton in moveButtons){
				if (moveButton.isLeftButton==isLeft){
					return moveButton.gameObject;
				}
			}	
		}
		return null;
	}

	/// <summary>
	/// SKILL, SUMMON and ITEM parse subVar with int.Parse, so non-numeric text throws; MOVE treats
	/// "L" as left and any other text as right; ITEMSWITCH and MP ignore subVar; unknown names
	/// return null.
	/// </summary>
	public GameObject GetUIObjectByNameString(string name,string subVar){
		if (name=="SKILL"){
			return GetSkillButtonObject(int.Parse(subVar));
		}else if (name=="SUMMON"){
			return GetSummonButtonObject(int.Parse(subVar));
		}else if (name == "ITEM"){
			return GetSlotItemButtonObject(int.Parse(subVar));
		}else if (name == "ITEMSWITCH"){
			return GetItemPanelObject();
		}else if (name=="MOVE"){
			return GetMoveControlButtonObject(subVar=="L");
		}else if (name=="MP"){
			return mpButtonObject;
		}
		return null;
	}
}
