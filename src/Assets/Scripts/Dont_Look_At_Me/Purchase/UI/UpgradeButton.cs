// Base of the upgrade shop's buttons: one unit, skill, support or item, its next level's price; a click shows its info popup, whose Buy buys it.
using System.Collections;
using UnityEngine;

public class UpgradeButton : MonoBehaviour
{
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
		bool leveled = purType != PurchaseType.Item;
		isLocked = currentLevel == -1;
		isMaxLevel = leveled && Manager.UpgradeManager.IsMaxLevel (def, currentLevel);
		ObjectLevelDefinition levelDef = isLocked || !leveled ? null : config.GetSpecificLevel (def.Key, currentLevel);
		int price = Manager.UpgradeManager.GetUpgradePrice (def, levelDef, out buyUnit);
		buyUnitBool = buyUnit == BuyUnit.Coins;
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
		} else if (Manager.UpgradeManager.PurchaseLevel (config, def)) {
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
}
