/*
 * Lists the items the player can buy in the selected profile's game mode, one cloned upgradeItem
 * entry per item that has a known quantity. Start merges the shared and mode-specific in-game
 * items with the before-game items enabled for the current mode. It then pairs each item with a
 * quantity from InGameItemQty or BeforeGameItemQty. ShowPanel shows or hides and refreshes the
 * entries, sets the shared UpgradePanel to the Item tab and updates the center controller. Too
 * little currency opens a shop or transfer popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeItem : UITabController
{
	public GameObject upgradeItem;

	[SerializeField]
	private UIGrid addTarget;
	
	[SerializeField]
	private UITabHost tabHost;
	
	[SerializeField]
	private UpgradePanel upgradePanel;
	
	[SerializeField]
	private UpgradeUICenterController centerController;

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
	void Start ()
	{
		UIPanel owner = NGUITools.FindInParents<UIPanel> (this.gameObject);
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		UserProfile userProfile = userProfileManager.GetSelectedProfile ();
		this.upgradeButtonList = new List<UpgradeButton> ();

		GameObject cloneObject;
		Definition itemDef;
		UpgradeButton button;

		// A copy of the in-game quantities keyed by item key; before-game quantities are merged in
		// below, and the keys present decide which items get entries.
		Dictionary<string, int> inGameItem = new Dictionary<string, int> (userProfile.InGameItemQty);
		List<Definition> itemList;
		// PVE adds the PVE list; every other mode adds the PVP list.
		if (userProfile.GameMode == GamePlayMode.PVE) {
			itemList = Manager.ItemConfig.GetSharedInGameItemList ().ArrayToList ();
			itemList.AddRange (Manager.ItemConfig.GetPVEInGameItemList ().ArrayToList ());
		}
		else {
			itemList = Manager.ItemConfig.GetSharedInGameItemList ().ArrayToList ();
			itemList.AddRange (Manager.ItemConfig.GetPVPInGameItemList ().ArrayToList ());
		}


		for (int nCnt = 0; nCnt < Manager.ItemConfig.BeforeItemList.Count; ++nCnt) {
			itemDef = (Definition)(Manager.ItemConfig.BeforeItemList [nCnt] );
			// A before-game item is included when its attribute named after the mode, for example
			// "PVE", equals "1".
			if ((string)itemDef.AttributeMap [System.Enum.GetName (typeof(GamePlayMode), userProfile.GameMode)] == "1") {
				itemList.Add (itemDef);
				int qty = 0;
				// A missing quantity leaves qty at 0, so the item still gets an entry showing
				// zero.
				Manager.UserProfileManager.GetSelectedProfile ().BeforeGameItemQty.TryGetValue (itemDef.Key, out qty);
				// Dictionary.Add throws if the key is already among the in-game quantities, so
				// before-game keys must not overlap them.
				inGameItem.Add (itemDef.Key, qty);
			}
		}
		for (int nCnt = 0; nCnt < itemList.Count; ++nCnt) 
		{
			// Items with no quantity entry get no button.
			if (inGameItem.ContainsKey(itemList[nCnt].Key))
			{
				Configuration selectedConfig = Manager.ItemConfig;
				
				cloneObject = (GameObject)Instantiate (upgradeItem);
				cloneObject.transform.parent = addTarget.transform;
				cloneObject.transform.localScale = Vector3.one;
				cloneObject.transform.localPosition = Vector3.zero;
				
				button = cloneObject.GetComponentInChildren<UpgradeItemObj> ();
				button.SetupButton (owner, PurchaseType.Item, selectedConfig, itemList [nCnt], inGameItem [itemList [nCnt].Key]);
				
				button.OnNotEnoughCash = this.OnNotEnoughCash;
				this.upgradeButtonList.Add (button);
			}
		}
		
		addTarget.Reposition ();
		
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
			// The grid is repositioned only when switching in from another tab.
			if (upgradePanel.currentTab != UpgradeTab.Item) {
				addTarget.Reposition ();
			}
			upgradePanel.currentTab = UpgradeTab.Item;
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
		// Centering always targets index 0, the first item.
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
