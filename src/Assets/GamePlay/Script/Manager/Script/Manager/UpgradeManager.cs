// The upgrade shop's purchases: coins/gems, items and level-ups of the selected profile, and the display models.
using UnityEngine;

public class UpgradeManager : MonoBehaviour {

	public enum UpgradeType {
		Unit, Skill, Item, Other
	}

	public static readonly Color COLOR_UNIT_ICON = new Color(0.93f, 0.55f, 0.25f, 1f);
	public static readonly Color COLOR_SKILL_ICON = new Color(0.35f, 0.6f, 0.95f, 1f);
	public static readonly Color COLOR_ITEM_ICON = new Color(0.45f, 0.8f, 0.35f, 1f);

	private const string KEY_BUY_UNIT = "buyUnit";
	private const string KEY_UPGRADE_PRICE = "upgradePrice";
	private const string KEY_UNLOCK_PRICE = "unlockPrice";

	/// <summary>
	/// Spends amount coins or gems (a negative amount credits them) and saves; returns what is left, negative when short.
	/// </summary>
	public int Purchase(BuyUnit buyUnit, int amount) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		int left;
		if (buyUnit == BuyUnit.Coins) {
			profile.Coins -= amount;
			left = profile.Coins;
		} else {
			profile.Gems -= amount;
			left = profile.Gems;
		}
		Manager.UserProfileManager.AddKeyPairConfig(UserProfileManager.KEY_COIN_TOTAL, profile.Coins.ToString());
		Manager.UserProfileManager.AddKeyPairConfig(UserProfileManager.KEY_GEM_TOTAL, profile.Gems.ToString());
		return left;
	}

	public int GetCash(BuyUnit buyUnit) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		return buyUnit == BuyUnit.Coins ? profile.Coins : profile.Gems;
	}

	/// <summary>
	/// Buys one item at its upgradePrice into the profile's item quantities.
	/// </summary>
	public bool PurchaseItem(string key) {
		Definition def = Manager.ItemConfig.GetDefinitionByInternalKey(key);
		BuyUnit buyUnit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), def.AttributeMap[KEY_BUY_UNIT] == null ? "0" : def.GetAttributeValue(KEY_BUY_UNIT));
		int price = def.AttributeMap[KEY_UPGRADE_PRICE] == null ? 0 : int.Parse(def.GetAttributeValue(KEY_UPGRADE_PRICE));
		if (GetCash(buyUnit) < price) {
			return false;
		}
		Purchase(buyUnit, price);
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		if (profile.InGameItemQty.ContainsKey(key)) {
			profile.InGameItemQty[key]++;
			profile.SaveInGameQty();
		} else {
			profile.BeforeGameItemQty[key] = profile.BeforeGameItemQty.ContainsKey(key) ? profile.BeforeGameItemQty[key] + 1 : 1;
			profile.SaveBeforeGameItemQty();
		}
		return true;
	}

	/// <summary>
	/// Price and buy unit of the next level: the unlock price when locked (-1), else the current level's upgrade price.
	/// </summary>
	public int GetUpgradePrice(Definition def, ObjectLevelDefinition levelDef, out BuyUnit buyUnit) {
		string unit = null;
		string price = null;
		if (levelDef == null || levelDef.LevelNum == "-1") {
			unit = def.AttributeMap[KEY_BUY_UNIT] as string;
			price = (def.AttributeMap[KEY_UNLOCK_PRICE] ?? def.AttributeMap[KEY_UPGRADE_PRICE]) as string;
		} else {
			unit = levelDef.GetAttributeValue(KEY_BUY_UNIT);
			price = levelDef.GetAttributeValue(KEY_UPGRADE_PRICE);
		}
		buyUnit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), unit ?? "0");
		return price == null ? 0 : int.Parse(price);
	}

	public bool IsMaxLevel(Definition def, int level) {
		return level >= def.LevelArray.Count;
	}

	/// <summary>
	/// Buys the next level of a unit, special skill or support and saves it as the profile's level for its key.
	/// </summary>
	public bool PurchaseLevel(Configuration config, Definition def) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		ObjectLevelDefinition levelDef = profile.GetCurrectLevel(config, def.Key);
		int level = levelDef == null ? -1 : int.Parse(levelDef.LevelNum);
		if (IsMaxLevel(def, level)) {
			return false;
		}
		BuyUnit buyUnit;
		int price = GetUpgradePrice(def, levelDef, out buyUnit);
		if (GetCash(buyUnit) < price) {
			return false;
		}
		Purchase(buyUnit, price);
		Manager.UserProfileManager.AddKeyPairConfig(profile.HeroKey + "_" + def.Key, (level < 1 ? 1 : level + 1).ToString());
		profile.ReloadUserProfile();
		return true;
	}

	public GameObject SetUpModel(Definition unitDef) {
		GameObject model = (GameObject)Instantiate(Resources.Load(UnitManager.RESOURCE_ARMY_DIR + unitDef.Key, typeof(GameObject)));
		model.name = unitDef.Key;
		PlayMakerFSM fsm = model.GetComponentInChildren<PlayMakerFSM>();
		if (fsm != null) {
			fsm.enabled = false;
		}
		Transform hud = model.transform.Find("HUD");
		if (hud != null) {
			Destroy(hud.gameObject);
		}
		Character cha = model.GetComponentInChildren<Character>();
		if (cha != null) {
			cha.TriggerFreezeUnit(true);
			cha.CharAnimation.animationName = "Idle";
			cha.CharAnimation.useAnimationName = true;
			cha.CharAnimation.loop = true;
			cha.CharAnimation.state.SetAnimation(cha.CharAnimation.animationName, cha.CharAnimation.loop);
		}
		return model;
	}

	public void SetLayerRecursively(GameObject obj, int layer) {
		obj.layer = layer;
		foreach (Transform child in obj.transform) {
			SetLayerRecursively(child.gameObject, layer);
		}
	}
}
