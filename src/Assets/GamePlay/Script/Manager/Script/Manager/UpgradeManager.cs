/*
 * Spends or credits the selected profile's coins or gems, buys items into the profile's item
 * counts, and builds models that only idle. PurchaseItem reads buyUnit and upgradePrice from the
 * item definition and checks GetCash. It then calls Purchase, which writes both totals through
 * AddKeyPairConfig. SetUpModel loads a unit prefab from Resources, then disables its FSM and
 * actions and removes its HUD.
 */
using UnityEngine;

public class UpgradeManager : MonoBehaviour {

	public enum UpgradeType {
		Unit, Skill, Item, Other
	}

	public static readonly Color COLOR_UNIT_ICON = new Color(0.93f, 0.55f, 0.25f, 1f);
	public static readonly Color COLOR_SKILL_ICON = new Color(0.35f, 0.6f, 0.95f, 1f);
	public static readonly Color COLOR_ITEM_ICON = new Color(0.45f, 0.8f, 0.35f, 1f);

	public const string KEY_BUY_UNIT = "buyUnit";
	public const string KEY_UPGRADE_PRICE = "upgradePrice";

	/// <summary>
	/// Spends amount coins or gems (a negative amount credits them) and saves; returns what is left, negative when short.
	/// </summary>
	public int Purchase(BuyUnit buyUnit, int amount) {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		int left;
		// Any value other than Coins is charged to gems.
		if (buyUnit == BuyUnit.Coins) {
			profile.Coins -= amount;
			left = profile.Coins;
		} else {
			profile.Gems -= amount;
			left = profile.Gems;
		}
		// Both totals are stored on every call, so a credit (a negative amount) is saved the same
		// way as a spend.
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
		// A missing buyUnit attribute parses as "0", the BuyUnit value 0; a missing upgradePrice
		// makes the item free.
		BuyUnit buyUnit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), def.AttributeMap[KEY_BUY_UNIT] == null ? "0" : def.GetAttributeValue(KEY_BUY_UNIT));
		int price = def.AttributeMap[KEY_UPGRADE_PRICE] == null ? 0 : int.Parse(def.GetAttributeValue(KEY_UPGRADE_PRICE));
		// Example: 30 coins against a price of 50 returns false with nothing spent.
		if (GetCash(buyUnit) < price) {
			return false;
		}
		Purchase(buyUnit, price);
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		// A key already counted in InGameItemQty is added there; otherwise it goes to
		// BeforeGameItemQty, starting at 1. Only the map that changed is saved.
		if (profile.InGameItemQty.ContainsKey(key)) {
			profile.InGameItemQty[key]++;
			profile.SaveInGameQty();
		} else {
			profile.BeforeGameItemQty[key] = profile.BeforeGameItemQty.ContainsKey(key) ? profile.BeforeGameItemQty[key] + 1 : 1;
			profile.SaveBeforeGameItemQty();
		}
		return true;
	}

	public GameObject SetUpModel(Definition unitDef) {
		// The prefab path is the army resource folder plus the definition key, and the clone takes
		// the key as its name.
		GameObject model = (GameObject)Instantiate(Resources.Load(UnitManager.RESOURCE_ARMY_DIR + unitDef.Key, typeof(GameObject)));
		model.name = unitDef.Key;
		PlayMakerFSM fsm = model.GetComponentInChildren<PlayMakerFSM>();
		if (fsm != null) {
			fsm.enabled = false;
		}
		// Only a direct child named HUD is removed.
		Transform hud = model.transform.Find("HUD");
		if (hud != null) {
			Destroy(hud.gameObject);
		}
		Character cha = model.GetComponentInChildren<Character>();
		if (cha != null) {
			// Freezing disables the unit's FSM and Action components before the Idle animation is
			// set to loop.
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
