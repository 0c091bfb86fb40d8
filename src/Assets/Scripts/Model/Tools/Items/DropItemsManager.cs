/*
 * Spawns item pickups when characters die and tracks what the player collects during a level.
 * Start reads per-level caps for coins, MP and droppable items and zeroes the counters. DropItem
 * first drops every item whose probability is at least 1; otherwise it rolls a basic item and
 * falls back to a capped roll over the character's item list. StartDropItem updates the counters
 * and hands a template instance to the CloneItem coroutine, which spawns copies over half a second
 * through LoadItemResource. Pickups reach pickedList and the coin and gem totals, which
 * SavePickedItem and SavePickedCoins write to the selected profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropItemsManager : MonoBehaviour
{
	const float DROP_ITEM_EDGE_LIMIT = 200f;
	const string RESOURCE_ITEM_DIR = "Prefabs/Item/";

	const string KEY_COINS_LIMIT = "coinsLimit";
	const string KEY_GEMS_LIMIT = "gemsLimit";
	const string KEY_MP_LIMIT = "mpLimit";
	const string KEY_CI_ITEM_LIMIT = "dropItemLimit";
	const string KEY_ITEM_PROB = "prob";
	const string KEY_ITEM_QTY = "quantity";

	const int DROP_ROUND = 1;

	[SerializeField]
	Transform itemParent;

	Hero hero;

	ItemConfiguration itemConfig;
	LevelConfiguration levelConfig;
	EnvManager envManager;

	LevelDefinition levelDef;

	/// <summary>
	/// Per-key count of non-basic items dropped this level, checked against the level's LimitedItem
	/// caps in ValidToDrop.
	/// </summary>
	Dictionary<string, int> dropItemSummary;

	List<string> pickedList; // item for drop popup

	bool autoCollect;
	float bonusRate = 1;
	[SerializeField]
	Vector2 itemRandomRangeX = new Vector2(200f, 180f);
	/// <summary>
	/// Extra passes that RandomItem makes over the item list.
	/// </summary>
	float bonusRound = 0;

	/// <summary>
	/// Running totals compared against dropLimit. Gems is counted here, but dropLimit has no Gems
	/// entry, so the cap check in DropItem never rejects Gems.
	/// </summary>
	Dictionary<string, int> dropCounter;

	Dictionary<string, int> dropLimit;

	int collectedCoins;
	int collectedGems;

	// Use this for initialization
	public void Start ()
	{
		itemConfig = Manager.ItemConfig;
		levelConfig = Manager.LevelConfig;

		envManager = gameObject.GetComponent<EnvManager>();

		LevelDefinition level = Manager.LevelConfig.GetLevel(LevelManager.CurrentLevel);
		if(level.LevelSetting.ContainsKey("bonusRate")){
			// Parsed with the invariant culture so a decimal point reads the same under any device
			// locale.
			bonusRate = float.Parse(level.LevelSetting["bonusRate"], System.Globalization.CultureInfo.InvariantCulture);
		}

		if(hero == null){
			UnitManager unitManager = gameObject.GetComponent<UnitManager>();
			hero = unitManager.SummonedHero;
		}

		levelDef = levelConfig.GetLevel(LevelManager.CurrentLevel);

		dropLimit = new Dictionary<string, int>();
		float coinsLimitBonus = 1;
		float mpLimitBonus = 1;
		float itemLimitBonus = 1;
		Definition game = Manager.GameConfig.GetDefinitionByInternalKey("game");
		// Each cap comes from the level setting, and int.Parse throws if the key is missing, which
		// stops Start before the counters exist. The bonus multipliers are all 1, so each cap
		// equals its configured value.
		dropLimit.Add("Coins", (int)(int.Parse(levelDef.LevelSetting[KEY_COINS_LIMIT]) * coinsLimitBonus));
		dropLimit.Add("MP", (int)(int.Parse(levelDef.LevelSetting[KEY_MP_LIMIT]) * mpLimitBonus));
		dropLimit.Add(KEY_CI_ITEM_LIMIT, (int)(int.Parse(levelDef.LevelSetting[KEY_CI_ITEM_LIMIT]) * itemLimitBonus));

		dropCounter = new Dictionary<string, int>();
		dropCounter.Add("Coins", 0);
		dropCounter.Add("Gems", 0);
		dropCounter.Add("MP", 0);
		dropCounter.Add(KEY_CI_ITEM_LIMIT, 0);

		dropItemSummary = new Dictionary<string, int>();

		pickedList = new List<string>();
	}

	public List<string> PickedList{
		get{ return pickedList; }
	}

	public int CollectedCoins{
		get{ return collectedCoins; }
	}

	public int CollectedGems{
		get{ return collectedGems; }
	}

	public float BonusRound{
		get {
			return bonusRound;
		}
		set {
			this.bonusRound = value;
		}
	}

	public bool AutoCollect{
		get{
			return this.autoCollect;
		}
		set{
			this.autoCollect = value;
		}
	}

	/* Drop one of basic item(Coins, Gems or MP) or CI item
	 * first randomize basic item (Coins, Gems and MP)
	 * if not dice, Continue to drop CI item
	 * 
	 * If character has force drop item, drop it first.
	 */ 
	public void DropItem(object sender){
		if(!(sender is Character) || sender == null){
			return;
		}
		Character deadChar = (Character) sender;

		Dictionary<string,float> droppableItem = new Dictionary<string, float>();
		if(deadChar != null && deadChar.ItemList != null){
			droppableItem = deadChar.ItemList;
		}
		else{
			return;
		}

		bool haveForceItem = false;
		// Replay profiles skip forced drops and go straight to the random roll.
		if(Manager.UserProfileManager.GetSelectedProfile().IsReplay()){

		}
		else{
			haveForceItem = ProcessForceDrop(deadChar);
		}

		if(!haveForceItem){
			string basicItem = RandomBasicItem(deadChar);
			
			// A basic item is rejected when its quantity would push the counter past the cap.
			// Example: Coins cap 100, 95 dropped, quantity 10: 100 < 105, so the coins are
			// discarded and the item roll below gets a chance.
			if(basicItem != null && dropLimit.ContainsKey(basicItem) && dropCounter.ContainsKey(basicItem) 
			   && deadChar.BasicItemDict.ContainsKey(basicItem) 
			   && dropLimit[basicItem] < dropCounter[basicItem] + int.Parse(deadChar.BasicItemDict[basicItem][KEY_ITEM_QTY])){
				basicItem = null;
			}
			
			// The fallback roll runs only while fewer non-basic items than dropItemLimit have
			// dropped.
			if(basicItem == null && dropLimit[KEY_CI_ITEM_LIMIT] > dropCounter[KEY_CI_ITEM_LIMIT]){
				basicItem = RandomItem(droppableItem);
			}
			
			if(basicItem == null){
				return;
			}
			
			// The key counts as basic whenever it appears in the character's BasicItemDict,
			// whichever roll produced it.
			StartDropItem(deadChar, basicItem, deadChar.BasicItemDict != null && deadChar.BasicItemDict.ContainsKey(basicItem), false);
		}
	}

	/// <summary>
	/// Spawns one copy of an item at a given position without touching any counter or the drop
	/// summary.
	/// </summary>
	public void DirectDropItem(Vector3 dropPosition, string dropItemKey){
		try{
			Definition itemDef = itemConfig.GetDefinitionByInternalKey(dropItemKey);
			
			GameObject itemInstance = LoadItemResource(null, itemDef);
			
			if(itemInstance != null){
				itemInstance.transform.position = dropPosition;
				StartCoroutine(CloneItem(itemInstance, itemDef, dropPosition, DROP_ROUND));
			}
			else{
				Debug.Log("Fail to load drop item resource, " + itemDef.Key);
			}
		}
		catch(Exception e){
			Debug.Log("Fail to load drop item  " + e.Message);
		}
	}

	void StartDropItem(Character deadChar, string dropItemKey, bool isBasicItem, bool isForceDrop){
		try{
			Definition itemDef = itemConfig.GetDefinitionByInternalKey(dropItemKey);
			if(dropItemKey == "Coins"){
				int coinAffectedValue = int.Parse(deadChar.BasicItemDict[dropItemKey][KEY_ITEM_QTY]);
				int count = Mathf.Min( Mathf.CeilToInt((float)(coinAffectedValue/200)), 2) + DROP_ROUND;
			}

			int droppedItemCount = 1;

			// For basic items, the configured quantity becomes the number of copies spawned, and
			// the definition's affectedValue attribute is set to "1" before the copies are made.
			if(isBasicItem){
				droppedItemCount = int.Parse(deadChar.BasicItemDict[itemDef.Key][KEY_ITEM_QTY]);
				itemDef.AttributeMap["affectedValue"] = "1";

				// if is forceDrop, do not calculate to round drop count limit
				if(!isForceDrop){
					dropCounter[itemDef.Key] += droppedItemCount;
				}
			}
			else if(!isForceDrop){
				dropCounter[KEY_CI_ITEM_LIMIT]++;
				if(dropItemSummary.ContainsKey(dropItemKey)){
					dropItemSummary[dropItemKey]++;
				}
				else{
					dropItemSummary.Add(dropItemKey, 1);
				}
			}

			GameObject itemInstance = LoadItemResource(null, itemDef);

			if(itemInstance != null){
				itemInstance.transform.position = deadChar.transform.position;
				StartCoroutine(CloneItem(itemInstance, itemDef, deadChar.transform.position, droppedItemCount));
				Debug.Log(deadChar.SummonName + " drop item : " + itemDef.Key + " " + itemInstance.name);
			}
			else{
				Debug.Log("Fail to load drop item resource, " + itemDef.Key);
			}
		}
		catch(Exception e){
			Debug.Log("Fail to load drop item  " + e.Message);
		}
	}

	/// <summary>
	/// The passed instance serves only as a hidden template: it is deactivated, copied the given
	/// number of times, then destroyed. The waits total half a second; for example, four copies
	/// wait 0.125 s each.
	/// </summary>
	IEnumerator CloneItem(GameObject itemInstance, Definition itemDef, Vector3 startPos, int times){
		string itemName = itemInstance.name;

		GameObject sourceItem = itemInstance;

		sourceItem.gameObject.transform.position = startPos;
		sourceItem.gameObject.SetActive(false);
		float force = itemRandomRangeX.x;
		float lastForce = itemRandomRangeX.x;
		for(int i = 0; i < times; ++i){
			yield return new WaitForSeconds(0.5f/times);
			// Each copy's horizontal speed is drawn between the previous speed and 30 more, then
			// capped at itemRandomRangeX.y; with the default (200, 180), every copy gets 180.
			force = Mathf.Min(UnityEngine.Random.Range(lastForce + 30, lastForce), itemRandomRangeX.y);
			lastForce = force;
			GameObject clone = LoadItemResource(sourceItem, itemDef, force);
			clone.name = itemName + i.ToString("000");
			
			Vector3 randomPos = startPos;
			randomPos.z = -2;
			clone.transform.position = randomPos;
			clone.gameObject.SetActive(true);
			Item cloneItem = clone.GetComponent<Item>();
			cloneItem.FloorHeight = startPos.y;
			// Clamps the copy's x into the stage bounds held by the EnvManager on this object.
			envManager.BoundInMap(clone);
			if(autoCollect){
				cloneItem.SentAutoCollect(hero, autoCollect);
			}
		}
		
		Destroy(sourceItem);
	}

	/// <summary>
	/// Coins and Gems add to their totals; any other key is appended itemQTY times, once per unit,
	/// so SavePickedItem adds one to the profile per unit.
	/// </summary>
	public void AddPickedItem(string key, int itemQTY){
		if(key == "Coins"){
			collectedCoins += itemQTY;
		}
		else if(key == "Gems"){
			collectedGems += itemQTY;
		}
		else{
			for(int i = 0; i < itemQTY; ++i){
				pickedList.Add(key);
				Debug.Log("AddPickedItem item Added " + key);
			}
		}
	}

	/// <summary>
	/// Handler subscribed to every loaded item's pick event. Coins are recognised by component type
	/// and Gems by definition key; any other item adds a single pickedList entry whatever its
	/// affectedValue.
	/// </summary>
	void ItemPicked(Item sender){
		if(sender.GetType() == typeof(Coins)){
			collectedCoins += (int) sender.affectedValue;
			Debug.Log("Coins collected =  " + collectedCoins + "(" + ((int)sender.affectedValue) + ")");
		}
		else{
			string key = sender.ItemDef.Key;
			if(key == "Gems"){
				collectedGems += (int) sender.affectedValue;
			}
			else{
				pickedList.Add(key);
			}			
			
			Debug.Log("item Picked " + key);
		}

	}

	public GameObject LoadItem(Definition itemDef){
		return LoadItemResource(null, itemDef);
	}

	public GameObject LoadItemResource(GameObject sourceObject, Definition itemDef){
		return LoadItemResource(sourceObject, itemDef, 0f);
	}

	/// <summary>
	/// Without a source, the prefab path is chosen in this order: a hidden value other than "0"
	/// uses the Box prefab; a resourceName attribute names the prefab; a key with an underscore
	/// uses its first part, so "A_B" loads Prefabs/Item/A; otherwise the key itself. With a source,
	/// that object is copied instead.
	/// </summary>
	public GameObject LoadItemResource(GameObject sourceObject, Definition itemDef, float xForce){
		GameObject itemObject = sourceObject;
		string resourcePath = null;
		try{
			if(itemObject == null){
				resourcePath = RESOURCE_ITEM_DIR + itemDef.Key;
				
				if(itemDef.AttributeMap.ContainsKey("hidden") && (string)itemDef.AttributeMap["hidden"] != "0"){
					resourcePath = "Prefabs/Item/Box";
				}
				else{
					if(itemDef.AttributeMap.ContainsKey("resourceName")){
						resourcePath = RESOURCE_ITEM_DIR + itemDef.AttributeMap["resourceName"];                
					}
					else{
						string[] itemSplitKey = itemDef.Key.Split('_');
						
						if(itemSplitKey.Length > 1){
							resourcePath = RESOURCE_ITEM_DIR + itemSplitKey[0];
						}
					}
				}
				itemObject = (GameObject) Instantiate (Resources.Load(resourcePath, typeof(GameObject)));
			}
			else{            
				itemObject = (GameObject) Instantiate (sourceObject);
			}
			itemObject.transform.parent = itemParent;
			
			Item itemController = itemObject.GetComponent<Item> ();
			itemController.ItemDef = itemDef;
			
			string configAppearDuration = "appearDuration";
			if(itemDef.AttributeMap.ContainsKey(configAppearDuration)){
				itemController.SetAppearTime(float.Parse((string) itemDef.AttributeMap[configAppearDuration]));
			}
			itemController.itemPickEvent += ItemPicked;
			
			if(itemController.rigidbody){
				itemController.rigidbody.isKinematic = false;
				itemController.rigidbody.useGravity = true;
				itemController.rigidbody.WakeUp();
				// When x is greater than Screen.width / 2 - 200, the item launches with +xForce,
				// otherwise with -xForce; on a 1280-wide screen the switch is at x = 440. The
				// vertical speed is random between 200 and 250.
				if(Screen.width/2 - itemController.transform.position.x < DROP_ITEM_EDGE_LIMIT){
					itemController.rigidbody.velocity = new Vector3(xForce, UnityEngine.Random.Range(DROP_ITEM_EDGE_LIMIT, 250), 0);
				}
				else{
					itemController.rigidbody.velocity = new Vector3(-xForce, UnityEngine.Random.Range(DROP_ITEM_EDGE_LIMIT, 250), 0);
				}
			}
		}
		catch(Exception e){
			Debug.Log(resourcePath);
			Debug.Log("** EXCEPTION " + e.Message);
		}
		return itemObject;
	}	


	/// <summary>
	/// Every basic item with prob of at least 1 and every list item with a value of at least 1
	/// drops as forced, which keeps it out of dropCounter and dropItemSummary. The return value
	/// tells DropItem whether to skip the random roll.
	/// </summary>
	bool ProcessForceDrop(Character deadChar){
		List<string> forceDropItemList = new List<string>();
		if(deadChar.BasicItemDict != null){
			foreach(KeyValuePair<string, Dictionary<string, string>> item in deadChar.BasicItemDict){
				if(float.Parse(item.Value[KEY_ITEM_PROB], System.Globalization.CultureInfo.InvariantCulture) >= 1){
					forceDropItemList.Add(item.Key);
				}
			}
		}

		if(deadChar.ItemList != null){
			foreach(KeyValuePair<string, float> item in deadChar.ItemList){
				if(item.Value >= 1){
					forceDropItemList.Add(item.Key);
				}
			}
		}
		for(int i = 0; i < forceDropItemList.Count; ++i){
			Debug.Log("forceDropItemList  " + forceDropItemList[i]);
			StartDropItem(deadChar, forceDropItemList[i], deadChar.BasicItemDict != null && deadChar.BasicItemDict.ContainsKey(forceDropItemList[i]), true);
		}

		return forceDropItemList.Count > 0;
	}

	/// <summary>
	/// A roulette roll over cumulative probabilities in the dictionary's enumeration order.
	/// Example: Coins 0.3 then MP 0.2 with a roll of 0.4 skips Coins (its zone ends at 0.3) and
	/// returns MP (its zone ends at 0.5); a roll of 0.5 or more returns null.
	/// </summary>
	string RandomBasicItem(Character deadCharacter){
		Utils.SeedRandomizer();
		float maxRange = UnityEngine.Random.Range(0.0f,1.0f);
		float lastProb = 0;
		if(deadCharacter.BasicItemDict == null){
			return null;
		}
		foreach(KeyValuePair<string, Dictionary<string, string>> item in deadCharacter.BasicItemDict){
			float currentZone = lastProb + float.Parse(item.Value[KEY_ITEM_PROB], System.Globalization.CultureInfo.InvariantCulture);
			if(maxRange < currentZone){
				return item.Key;
			}
			else{
				lastProb += float.Parse(item.Value[KEY_ITEM_PROB], System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		return null;
	}

	/// <summary>
	/// The same roulette, with one roll reused for DROP_ROUND + bonusRound passes. A key whose zone
	/// covers the roll but fails ValidToDrop does not advance lastProb. Example: A 0.3 (not
	/// allowed) and B 0.2, roll 0.25: pass one rejects A and moves past B to 0.2; in pass two, B's
	/// zone ends at 0.4, so B is returned.
	/// </summary>
	string RandomItem(Dictionary<string, float> droppableItem){
		Utils.SeedRandomizer();
		float maxRange = UnityEngine.Random.Range(0.0f,1.0f);
		float lastProb = 0;
		for(int i = 0; i < DROP_ROUND + bonusRound; ++i){
			foreach(string itemKey in droppableItem.Keys){
				float currentZone = lastProb + droppableItem[itemKey];
				if(maxRange < currentZone){
					if(ValidToDrop(itemKey)){
						return itemKey;
					}
				}
				else{
					lastProb += droppableItem[itemKey];
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Only keys listed in LimitedItem with a positive quantity can drop, and only until
	/// dropItemSummary reaches that quantity; a cap of 2 refuses a third drop.
	/// </summary>
	bool ValidToDrop(string dropItemKey){
		if(!levelDef.LimitedItem.ContainsKey(dropItemKey)){
			return false;
		}		
		int qty = int.Parse(levelDef.LimitedItem[dropItemKey]);
		if(qty <= 0){
			return false;
		}
		
		if(dropItemSummary.ContainsKey(dropItemKey) && qty <= dropItemSummary[dropItemKey]){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each picked entry adds one to InGameItemQty when that key exists there, otherwise to
	/// BeforeGameItemQty; keys in neither are skipped. Coins are saved separately by
	/// SavePickedCoins.
	/// </summary>
	public void SavePickedItem(){
		UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();

		foreach(string itemKey in pickedList){
			Debug.Log("SavePickedItem - " + itemKey);
			if(userProfile.InGameItemQty.ContainsKey(itemKey)){
				userProfile.InGameItemQty[itemKey]++;
			}
			else if(userProfile.BeforeGameItemQty.ContainsKey(itemKey)){
				userProfile.BeforeGameItemQty[itemKey]++;
			}
		}
		userProfile.Gems += collectedGems;
	}

	public void SavePickedCoins(){
		UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();

		userProfile.Coins += collectedCoins;
	}

	/// <summary>
	/// Builds a comma-separated icon list: each picked item's icon attribute, then one "icon_money"
	/// per collected gem when addGems is set. Two picked items with icons i1 and i2 plus two gems
	/// give "i1,i2,icon_money,icon_money".
	/// </summary>
	public string GetPickedItemIcons(bool addGems){
		string itemString = string.Empty;
		for(int i = 0; i < pickedList.Count; ++i){
			Definition itemDef = itemConfig.GetDefinitionByInternalKey(pickedList[i]);
			if(itemDef.AttributeMap["icon"] != null){
				itemString += itemDef.GetAttributeValue("icon");
				if(i < pickedList.Count -1){
					itemString += ",";
				}
			}
		}
		
		if(pickedList.Count > 0 && collectedGems > 0 && addGems){
			itemString += ",";
		}
		if(addGems){
			for(int i = 0; i < collectedGems; ++i){
				itemString += "icon_money";
				if(i < collectedGems - 1){
					itemString += ",";
				}
			}
		}
		
		Debug.Log("GetPickedItemIcons - " + itemString);

		return itemString;
	}
}
