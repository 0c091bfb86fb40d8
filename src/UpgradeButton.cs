/*
 * Drives one shop button that unlocks or levels up a definition. SetupButton stores the purchase
 * type, configuration, definition and level, then RefreshButton derives the label, price, currency
 * and whether cash is short; UpgradeUICenterController reads these through the properties. A click
 * opens the upgrade popup. On Confirm, ClickUpgrade either reports missing cash through
 * OnNotEnoughCash or buys a level, reads the new level back from the selected profile, and
 * refreshes the button and the current tab.
 */
using System.Collections;
using UnityEngine;

public class UpgradeButton : MonoBehaviour
{
	private const string KEY_UNLOCK_PRICE = "unlockPrice";

	public delegate void NotEnoughCashHandler (BuyUnit buyUnit);

	public NotEnoughCashHandler OnNotEnoughCash;

	[SerializeField]
	protected UISprite upgradeIcon;

	[SerializeField]
	protected UITabHost tabHost;

	protected PurchaseType purType;
	protected Configuration config;
	protected Definition def;
	protected int currentLevel;
	protected bool isLocked;
	protected bool isMaxLevel;
	protected string buttonLabel;
	protected bool buyUnitBool;
	protected string buyAmountLabel;
	protected bool notEnoughCash;
	protected BuyUnit buyUnit;

	public string ButtonLabel { get { return buttonLabel; } }
	public string BuyAmountLabel { get { return buyAmountLabel; } }
	public bool BuyUnitBool { get { return buyUnitBool; } }
	public bool NotEnoughCash { get { return notEnoughCash; } }

	public virtual void SetupButton (UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int currentLevel)
	{
		this.purType = type;
		this.config = config;
		this.def = def;
		this.currentLevel = currentLevel;
		if (tabHost == null) {
			tabHost = NGUITools.FindInParents<UITabHost> (gameObject);
		}
		RefreshButton ();
	}

	public virtual void RefreshButton ()
	{
		// Items have no levels, so they never count as max level and their price comes from the
		// definition itself.
		bool leveled = purType != PurchaseType.Item;
		// A level of -1 marks something not bought yet.
		isLocked = currentLevel == -1;
		// With three entries in LevelArray, level 3 counts as max.
		isMaxLevel = leveled && IsMaxLevel (def, currentLevel);
		ObjectLevelDefinition levelDef = isLocked || !leveled ? null : config.GetSpecificLevel (def.Key, currentLevel);
		int price = GetUpgradePrice (def, levelDef, out buyUnit);
		buyUnitBool = buyUnit == BuyUnit.Coins;
		// At max level the price shows "---" and notEnoughCash stays false, and ClickUpgrade and
		// OnClick return before doing anything.
		buyAmountLabel = isMaxLevel ? "---" : price.ToString ();
		buttonLabel = Localization.instance.Get (isLocked ? "txt_Buy" : "txt_LevelUp");
		notEnoughCash = !isMaxLevel && Manager.UpgradeManager.GetCash (buyUnit) < price;
		if (upgradeIcon != null && def.AttributeMap ["icon"] != null) {
			upgradeIcon.spriteName = def.GetAttributeValue ("icon");
		}
	}

	public virtual void ClickUpgrade ()
	{
		if (isMaxLevel) {
			return;
		}
		if (notEnoughCash) {
			if (OnNotEnoughCash != null) {
				OnNotEnoughCash (buyUnit);
			}
		} else if (PurchaseLevel (config, def)) {
			// The level is read back from the profile rather than incremented here, so it matches
			// what PurchaseLevel stored.
			currentLevel = int.Parse (Manager.UserProfileManager.GetSelectedProfile ().GetCurrectLevel (config, def.Key).LevelNum);
		}
		RefreshButton ();
		if (tabHost != null && tabHost.CurrentTab != null) {
			tabHost.CurrentTab.RefreshTab (false);
		}
	}

	void OnClick ()
	{
		if (isMaxLevel) {
			return;
		}
		Hashtable hash = new Hashtable (def.AttributeMap);
		hash [UpgradePopup.ATTKEY_POPUP_CONFIG] = config;
		hash [UpgradePopup.ATTKEY_POPUP_DEFINITION] = def;
		Manager.PopupManager.ShowPopup (PopupType.Upgrade, OnUpgradePopupClose, hash);
	}

	void OnUpgradePopupClose (PopupResponse response)
	{
		if (response == PopupResponse.Confirm) {
			ClickUpgrade ();
		}
	}

	private int GetUpgradePrice (Definition def, ObjectLevelDefinition levelDef, out BuyUnit buyUnit)
	{
		string unit = null;
		string price = null;
		// A locked entry takes its currency and price from the definition, using unlockPrice or
		// else the upgrade price key; later levels take both from the current level's attributes.
		if (levelDef == null || levelDef.LevelNum == "-1") {
			unit = def.AttributeMap [UpgradeManager.KEY_BUY_UNIT] as string;
			price = (def.AttributeMap [KEY_UNLOCK_PRICE] ?? def.AttributeMap [UpgradeManager.KEY_UPGRADE_PRICE]) as string;
		} else {
			unit = levelDef.GetAttributeValue (UpgradeManager.KEY_BUY_UNIT);
			price = levelDef.GetAttributeValue (UpgradeManager.KEY_UPGRADE_PRICE);
		}
		// A missing buy unit parses "0", the enum member with value 0, and a missing price counts
		// as 0.
		buyUnit = (BuyUnit)System.Enum.Parse (typeof (BuyUnit), unit ?? "0");
		return price == null ? 0 : int.Parse (price);
	}

	private bool IsMaxLevel (Definition def, int level)
	{
		return level >= def.LevelArray.Count;
	}

	private bool PurchaseLevel (Configuration config, Definition def)
	{
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile ();
		ObjectLevelDefinition levelDef = profile.GetCurrectLevel (config, def.Key);
		// A profile with no level entry counts as locked (-1).
		int level = levelDef == null ? -1 : int.Parse (levelDef.LevelNum);
		if (IsMaxLevel (def, level)) {
			return false;
		}
		BuyUnit buyUnit;
		int price = GetUpgradePrice (def, levelDef, out buyUnit);
		// Cash is checked again here because this price comes from the profile's level, not from
		// the button's stored currentLevel.
		if (Manager.UpgradeManager.GetCash (buyUnit) < price) {
			return false;
		}
		Manager.UpgradeManager.Purchase (buyUnit, price);
		// The next level is stored under "<heroKey>_<defKey>": -1 or 0 becomes 1, and level 2
		// becomes 3. The profile is then reloaded so that GetCurrectLevel sees the new value.
		Manager.UserProfileManager.AddKeyPairConfig (profile.HeroKey + "_" + def.Key, (level < 1 ? 1 : level + 1).ToString ());
		profile.ReloadUserProfile ();
		return true;
	}
}
