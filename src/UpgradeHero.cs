/*
 * Builds the hero tab of the upgrade screen. The first grid entry is the selected hero: a clone of
 * upgardeHeroItem with a model from the upgrade manager, leveled by the profile's HeroLevel. It is
 * followed by one upgradeSPItem entry for each key in the profile's SP level map. Start creates
 * all entries and hides them, and ShowPanel shows and refreshes them, sets the shared UpgradePanel
 * to the Hero tab and updates the center controller. Lacking currency opens a shop or transfer
 * popup, and confirming or closing it refreshes the host tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeHero : UITabController
{
	public GameObject upgardeHeroItem;
	public GameObject upgradeSPItem;

	[SerializeField]
	private UIGrid addTarget;
	
	[SerializeField]
	private UITabHost tabHost;
	
	[SerializeField]
	private UpgradePanel upgradePanel;

	[SerializeField]
	private UIDraggablePanel dragPanel;
	
	[SerializeField]
	private UpgradeUICenterController centerController;

	/// <summary>
	/// Null until Start runs, which is why the show branch of ShowPanel checks it.
	/// </summary>
	private List<UpgradeButton> upgradeButtonList;
	private GameObject cloneObject;
	public List<UpgradeButton> UpgradeButtonList {
		get {
			return this.upgradeButtonList;
		}
		
		set {
			this.upgradeButtonList = value;
		}
	}

	// Use this for initialization
	void Start ()
	{
		UIPanel owner = NGUITools.FindInParents<UIPanel> (this.gameObject);
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		this.upgradeButtonList = new List<UpgradeButton> ();


		// The hero entry is added first, so it sits at index 0 of the list.
		cloneObject = (GameObject)Instantiate (upgardeHeroItem);
		cloneObject.transform.parent = addTarget.transform;
		cloneObject.transform.localScale = Vector3.one;
		cloneObject.transform.localPosition = Vector3.zero;

		Definition unitDef;
		UpgradeButton button = cloneObject.GetComponentInChildren<UpgradeAlliesButton> ();
		
		string unitID = userProfileManager.GetSelectedHero ();


		// The hero definition always comes from the army unit config.
		unitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey (unitID);

		GameObject heroModel = Manager.UpgradeManager.SetUpModel(unitDef);
		heroModel.transform.parent = cloneObject.transform;
		heroModel.transform.localScale = Vector3.one;
		// The model sits 65 units below the clone's origin, the same offset used for unit models
		// on the creature tab.
		heroModel.transform.localPosition = new Vector3 (0, -65, 0);

		button.SetupButton (owner, PurchaseType.Hero, Manager.ArmyUnitConfig, unitDef, userProfileManager.GetSelectedProfile ().HeroLevel);
		button.OnNotEnoughCash = this.OnNotEnoughCash;

		this.upgradeButtonList.Add (button);

		int cnt = 0;
		// Copies the SP level map; each key is looked up in the SP config, and its LevelNum is
		// parsed as the level, throwing if it is not numeric.
		Dictionary<string, ObjectLevelDefinition> unlockHero = new Dictionary<string, ObjectLevelDefinition> (userProfileManager.GetSelectedProfile ().SPLevel);
		foreach (KeyValuePair<string, ObjectLevelDefinition> kv in unlockHero) {
			Configuration selectedConfig = Manager.SpConfig;
			unitDef = selectedConfig.GetDefinitionByInternalKey (kv.Key);
			
			cloneObject = (GameObject)Instantiate (upgradeSPItem);
			cloneObject.transform.parent = addTarget.transform;
			cloneObject.transform.localScale = Vector3.one;
			cloneObject.transform.localPosition = Vector3.zero;

			button = cloneObject.GetComponentInChildren<UpgradeAlliesButton> ();
			button.SetupButton (owner, PurchaseType.SpecialSkill, selectedConfig, unitDef, int.Parse (kv.Value.LevelNum));
			button.OnNotEnoughCash = this.OnNotEnoughCash;

			this.upgradeButtonList.Add (button);
			++cnt;
		}
		
		// Lays out the hero entry and all SP entries before they are hidden.
		addTarget.Reposition ();
		
		ShowPanel (false, false);
	}
	
	public override void ShowPanel (bool show)
	{
		ShowPanel (show, true);
	}
	
	public override void CenterPanelObject ()
	{
		// Centering always targets index 0, the hero entry.
		if (null != upgradeButtonList) {
			upgradePanel.CurrentGrid = 0;
			Transform targetT = upgradeButtonList [upgradePanel.CurrentGrid].transform;
			centerController.Recenter (targetT);
		}
	}

	public override void ShowPanel (bool show, bool playAnimation)
	{
		base.ShowPanel (show, playAnimation);		
		
		if (show) {
			if (null != upgradeButtonList) {
				for (int nCnt = 0; nCnt < upgradeButtonList.Count; ++nCnt) {
					upgradeButtonList [nCnt].transform.parent.gameObject.SetActive (true);
					upgradeButtonList [nCnt].RefreshButton ();
				}
			}
			// The grid is repositioned only when switching in from another tab.
			if (upgradePanel.currentTab != UpgradeTab.Hero) {
				addTarget.Reposition ();
			}
			upgradePanel.currentTab = UpgradeTab.Hero;
			upgradePanel.CurrentGrid = 0;
		} else {
			for (int nCnt = 0; nCnt < upgradeButtonList.Count; ++nCnt) {
				upgradeButtonList [nCnt].transform.parent.gameObject.SetActive (false);
			}
		}
		centerController.updateInfo ();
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
		// Confirm and Close refresh the host's current tab; Cancel does nothing.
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
}
