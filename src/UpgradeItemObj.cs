/*
 * Upgrade button for a consumable item: it shows a Buy label, the price and the owned count, and
 * buys one item through the upgrade manager.
 */
using UnityEngine;

public class UpgradeItemObj :UpgradeButton
{
	private const string KEY_BUY_UNIT = "buyUnit";
	
	private const string KEY_UPGRADE_PRICE = "upgradePrice";
	
	private const string KEY_UNLOCK_LEVEL = "unlockLevel";
	
	private const string KEY_UNLOCK_PRICE = "unlockPrice";

	/// <summary>
	/// The owned count, set at setup and read again from the profile on each refresh.
	/// </summary>
	private int qty;
	public int Qty {
		get {
			return this.qty;
		}
		set {
			this.qty = value;
		}
	}

	private bool healthEnable = false;
	public bool HealthEnable {
		get {
			return this.healthEnable;
		}
		
		set {
			this.healthEnable = value;
		}
	}

	private bool atkEnable = false;
	public bool AtkEnable {
		get {
			return this.atkEnable;
		}
		
		set {
			this.atkEnable = value;
		}
	}

	private bool defEnable = false;
	public bool DefEnable {
		get {
			return this.defEnable;
		}
		
		set {
			this.defEnable = value;
		}
	}

	private string defText;
	public string DefText {
		get {
			return this.defText;
		}
		
		set {
			this.defText = value;
		}
	}

	private bool healEnable = false;
	public bool HealEnable {
		get {
			return this.healEnable;
		}
		
		set {
			this.healEnable = value;
		}
	}

	public override void SetupButton (UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int qty)
	{
		this.qty = qty;
		base.SetupButton (buttonOwner, type, config, def, qty);
	}
	
	public override void RefreshButton ()
	{
		base.RefreshButton ();

		healthEnable = false;
		atkEnable = false;
		healEnable = false;

		upgradeIcon.MakePixelPerfect ();

		isMaxLevel = false; 
		
		buttonLabel = Localization.instance.Get ("txt_Buy");
		
		// Missing attributes fall back to "0" and 0; Enum.Parse of "0" yields the BuyUnit member
		// whose value is 0.
		string buyUnitString = def.AttributeMap [KEY_BUY_UNIT] == null ? "0" : def.AttributeMap [KEY_BUY_UNIT].ToString ();
		int upgradePrice = def.AttributeMap [KEY_UPGRADE_PRICE] == null ? 0 : int.Parse (def.AttributeMap [KEY_UPGRADE_PRICE].ToString ());
		BuyUnit buyUnit = (BuyUnit)System.Enum.Parse (typeof(BuyUnit), buyUnitString);

		// True only when the price is in coins.
		buyUnitBool = buyUnit == BuyUnit.Coins;
		
		buyAmountLabel = upgradePrice.ToString ();
		
		// The count comes from the in-game quantities, otherwise the before-game quantities; an
		// item in neither map throws KeyNotFoundException.
		if (Manager.UserProfileManager.GetSelectedProfile ().InGameItemQty.ContainsKey (def.Key)) {
			this.qty = Manager.UserProfileManager.GetSelectedProfile ().InGameItemQty [def.Key];
		} else {
			this.qty = Manager.UserProfileManager.GetSelectedProfile ().BeforeGameItemQty [def.Key];
		}
		// For a qty of 3 the text reads "x 3".
		this.defText = "x " + qty;
		
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile ();
		int cashAmount = buyUnit == BuyUnit.Coins ? profile.Coins : profile.Gems;
		
		// With 100 gems and a price of 150, this sets notEnoughCash; nothing in this method sets
		// it back to false.
		if (cashAmount < upgradePrice) {
			notEnoughCash = true;
		}
	}
	
	public override void ClickUpgrade ()
	{
		Debug.Log ("upgrade called");
		
		// A successful purchase refreshes the current tab; the last panel is closed either way.
		if (Manager.UpgradeManager.PurchaseItem (def.Key)) {
			tabHost.CurrentTab.RefreshTab (false);
		}
		
		Manager.PanelManager.CloseLastPanel ();
	}
}
