/*
 * Builds one upgrade entry for each army unit in the selected profile's army level map. Each entry
 * is a clone of the upgradeArmy prefab, parented to the grid, with a frozen, idling unit model
 * under it. Awake creates the entries and hides them. ShowPanel shows and refreshes them, sets the
 * shared UpgradePanel's currentTab and CurrentGrid to this tab, and has the center controller
 * update. When a button reports too little currency, a shop or transfer popup opens, and
 * confirming or closing it refreshes the host's current tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeCreature : UITabController
{
	public GameObject upgradeArmy;

	[SerializeField]
	private UIGrid addTarget;

	[SerializeField]
	private UITabHost tabHost;

	[SerializeField]
	private UpgradePanel upgradePanel;

	[SerializeField]
	private UpgradeUICenterController centerController;

	/// <summary>
	/// Holds the most recent clone while Awake runs; SetUpModel parents the unit model to whichever
	/// clone is stored here, so this must be set before SetUpModel is called.
	/// </summary>
	private GameObject cloneObject;
	private GameObject spriteCloneObject;
	private List<UpgradeButton> upgradeButtonList;
	public List<UpgradeButton> UpgradeButtonList {
		get {
			return this.upgradeButtonList;
		}

		set {
			this.upgradeButtonList = value;
		}
	}

	// Use this for initialization
	void Awake ()
	{
		UIPanel owner = NGUITools.FindInParents<UIPanel> (this.gameObject);
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		this.upgradeButtonList = new List<UpgradeButton> ();

		
		Definition unitDef;
		UpgradeButton button;
		
		// Iterates a copy of the profile's army level map; keys that aren't army unit keys only
		// switch selectedConfig and get no entry.
		Dictionary<string, ObjectLevelDefinition> unLockArmyUnits = new Dictionary<string, ObjectLevelDefinition> (userProfileManager.GetSelectedProfile ().AllArmyLevel);
		foreach (KeyValuePair<string, ObjectLevelDefinition> kv in unLockArmyUnits) {
			Configuration selectedConfig = Manager.ArmyUnitConfig;
			if (Manager.ArmyUnitConfig.IsUnitKey (kv.Key) == false) {
				selectedConfig = Manager.EnvUnitConfig;
			} else {
				unitDef = selectedConfig.GetDefinitionByInternalKey (kv.Key);
			
				cloneObject = (GameObject)Instantiate (upgradeArmy);
				cloneObject.transform.parent = addTarget.transform;
				cloneObject.transform.localScale = Vector3.one;
				cloneObject.transform.localPosition = Vector3.zero;
			
				SetUpModel (unitDef);
			
				button = cloneObject.GetComponentInChildren<UpgradeAlliesButton> ();
				// The level comes from parsing LevelNum, so a non-numeric value throws here.
				button.SetupButton (owner, PurchaseType.Unit, selectedConfig, unitDef, int.Parse (kv.Value.LevelNum));
				button.OnNotEnoughCash = this.OnNotEnoughCash;
				this.upgradeButtonList.Add (button);
			}
		}
		addTarget.Reposition ();

		// Entries start hidden, without animation.
		ShowPanel (false, false);
	}

	public override void ShowPanel (bool show)
	{
		ShowPanel (show, true);
	}

	public override void ShowPanel (bool show, bool playAnimation)
	{
		base.ShowPanel (show, playAnimation);

		if (show) {
			for (int nCnt = 0; nCnt < upgradeButtonList.Count; ++nCnt) {
				upgradeButtonList [nCnt].transform.parent.gameObject.SetActive (true);
				upgradeButtonList [nCnt].RefreshButton ();
			}
			// The grid is repositioned only when arriving from another tab.
			if (upgradePanel.currentTab != UpgradeTab.Ally) {
				addTarget.Reposition ();
			}
			upgradePanel.currentTab = UpgradeTab.Ally;
			upgradePanel.CurrentGrid = 0;
		} else {
			for (int nCnt = 0; nCnt < upgradeButtonList.Count; ++nCnt) {
				upgradeButtonList [nCnt].transform.parent.gameObject.SetActive (false);
			}
		}
		centerController.updateInfo ();
	}

	public override void CenterPanelObject ()
	{
		// Centering always targets index 0, the first unit entry.
		if (null != upgradeButtonList) {
			upgradePanel.CurrentGrid = 0;
			Transform targetT = upgradeButtonList [upgradePanel.CurrentGrid].transform;
			centerController.Recenter (targetT);
		}
	}

	public void OnNotEnoughCash (BuyUnit uType)
	{
		if (uType == BuyUnit.Gems) {
			Manager.PopupManager.ShowPopup (PopupType.Shop, this.OnShopPopupClose, null);
		} else {
			Manager.PopupManager.ShowPopup (PopupType.Transfer, this.OnShopPopupClose, null);
		}
	}

	public void OnShopPopupClose (PopupResponse response)
	{
		// Confirm and Close refresh the host's current tab so new balances show; Cancel leaves it
		// as is.
		switch (response) {
		case PopupResponse.Confirm:
			if (this.tabHost != null) {
				this.tabHost.RefreshCurrentTab ();
			}
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			if (this.tabHost != null) {
				this.tabHost.RefreshCurrentTab ();
			}
			break;
		}
	}

	#region Create Model
	public void SetUpModel(Definition unitDef)
	{
		spriteCloneObject = SpwanModel(unitDef.Key, unitDef, Vector3.zero);
		spriteCloneObject.transform.parent = cloneObject.transform;
		// Places the model 65 units below the clone's origin.
		spriteCloneObject.transform.localPosition = new Vector3 (0, -65, 0);
		spriteCloneObject.transform.localScale = Vector3.one;

	
		Character cha = spriteCloneObject.GetComponentInChildren<Character> ();
		if (null != cha) {
			// Freezes the character and plays "Idle" on loop so the model stays still in the list.
			cha.TriggerFreezeUnit (true);
			cha.CharAnimation.animationName = "Idle";
			cha.CharAnimation.useAnimationName = true;
			cha.CharAnimation.loop = true;
			cha.CharAnimation.state.SetAnimation(cha.CharAnimation.animationName, cha.CharAnimation.loop);
		}
	}
	public GameObject SpwanModel(string spawnName, Definition unitDef, Vector3 position)
	{
		string resourcePath = GetUnitResourcePath(unitDef);
		
		GameObject cloneGameObj = null;
		
		// If Instantiate throws ArgumentException, the message, the definition's unitType and the
		// path are logged and null is returned.
		try 
		{
			cloneGameObj = (GameObject)Instantiate (UnityEngine.Resources.Load (resourcePath, typeof(GameObject)));

			cloneGameObj.name = spawnName;
			// Disables the clone's PlayMakerFSM and destroys its "HUD" child so only the model
			// shows.
			cloneGameObj.GetComponentInChildren<PlayMakerFSM>().enabled = false;
			
			Destroy (cloneGameObj.transform.Find ("HUD").gameObject);
		} 
		catch(System.ArgumentException e) 
		{
			Debug.Log ("** EXCEPTION "+e.Message + " " + unitDef.AttributeMap ["unitType"] + " Resource load: " + resourcePath);
		}
		
		return cloneGameObj;
	}
	private string GetUnitResourcePath(Definition unitDef)
	{
		// For a key "Archer" the path is "Prefabs/Creatures/Allies/Units/Archer", loaded through
		// Resources.
		return "Prefabs/Creatures/Allies/Units/" + unitDef.Key;
	}
	#endregion
}
