/*
 * Turns the selected profile's item keys into Item components on a shared ActivitedItem game
 * object and sends game events to them. Awake creates components for activated before-game items
 * and spends one of each from BeforeGameItemQty. RefreshItemDict then groups every Item component
 * on that object by its eventTime attribute, so ItemEventListener can call TriggerEffect on each
 * item registered for an event. UseSlotItem and TriggerItemEffect add a fresh component for a key
 * and fire it with PlayerPressItem; only UseSlotItem checks and spends the profile's in-game
 * quantity.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/**
 * This class manages all item related activities.
 * 
 */
public class ItemManager : MonoBehaviour {
	
	private ItemConfiguration itemConfig;
	/// <summary>
	/// Maps each game event to the items whose eventTime attribute names it; RefreshItemDict
	/// rebuilds it, and it stays empty in PVP and FakePVP modes.
	/// </summary>
	private Dictionary<GameEventType, List<Item>> activitedItemDict;
	/// <summary>
	/// Set from userProfile.InGameItemQty in Awake and keyed by item definition key; UseSlotItem
	/// reads and decrements it.
	/// </summary>
	private Dictionary<string, int> slotItemQty;
    private GameObject itemParentObject;
	private int collectedCoin;
	private UserProfile userProfile;
    /// <summary>
    /// Only Awake creates this list; each RefreshItemDict call appends the key of every Item
    /// component it visits.
    /// </summary>
    private List<string> activitedBuffKeys;
	
	public int CollectedCoin {
		get {
			return collectedCoin;
		}
		set {
			collectedCoin = value;
		}
	}
	
    public List<string> ActivitedBuffKeys {
        get {
            return this.activitedBuffKeys;   
        }
    }


	// Use this for initialization
	public void Awake () {
		this.itemConfig = Manager.ItemConfig;
		this.collectedCoin = 0;
		
		this.userProfile = Manager.UserProfileManager.GetSelectedProfile();
        this.activitedBuffKeys = new List<string>();
		
		// prepare a container to hold the game object of activited item
		if (this.itemParentObject == null) {
            // look for is there any existing game object
			this.itemParentObject = GameObject.Find("ActivitedItem");
			// A scene object named ActivitedItem is reused when one exists; otherwise a new one is
			// created and parented under this manager.
			if (this.itemParentObject == null) {
				this.itemParentObject = new GameObject("ActivitedItem");
				this.itemParentObject.transform.parent = transform;
			}
		}
		
		slotItemQty = userProfile.InGameItemQty;
		
		// generate all activited item
		try {
			List<string> activitedKeys = this.userProfile.ActivatedItem;
			for (int i=0; i < activitedKeys.Count; i++) {
				Definition itemDef = itemConfig.GetDefinitionByInternalKey(activitedKeys[i]);
				string type = itemDef.GetAttributeValue("itemType");
				ItemType itemType = (ItemType) Enum.Parse(typeof(ItemType), type);
				// Only BeforeGame items become components here; activated items of other types are
				// left in the list untouched.
				if (itemType == ItemType.BeforeGame) {
                        string itemClass = string.Empty;
                        
						if (itemDef.AttributeMap.ContainsKey("itemClass")) {
							itemClass = (string)itemDef.AttributeMap["itemClass"];
                        }
						
                    // The component type is looked up by name from the itemClass attribute through
                    // Type.GetType, so that attribute must name an Item subclass.
                    Item item = (Item) itemParentObject.AddComponent(Type.GetType(itemClass));
                      item.ItemDef = itemDef;    

						// One unit is spent as soon as the component is created, before play
						// starts; a stored count of 3 becomes 2.
						userProfile.BeforeGameItemQty[itemDef.Key]--;
				}
			}
			
			// save current quantity, incase of restart game without end
			userProfile.SaveBeforeGameItemQty();
		} catch (Exception ex) {
			Debug.LogWarning("** EXCEPTION " + ex.Message);
		}
		
		RefreshItemDict();
	}
	
    // create every single item in game, prepare the container for item use
	public void RefreshItemDict () {
		// The dictionary is built anew on each call; PVP and FakePVP return with it empty, so
		// ItemEventListener then triggers nothing.
		activitedItemDict = new Dictionary<GameEventType, List<Item>>();
		if (userProfile.GameMode == GamePlayMode.PVP || 
                userProfile.GameMode == GamePlayMode.FakePVP) {
			return ;
		}
		
		// Every Item component on the container is collected, including any added by UseSlotItem
		// or TriggerItemEffect if this method runs again.
		Item[] allItemList = this.itemParentObject.GetComponents<Item>();
		for (int i = 0 ; i < allItemList.Length ; i++) {
			// eventTime must name a GameEventType member; otherwise Enum.Parse throws out of this
			// method and the remaining components are not registered.
			GameEventType eventType = (GameEventType) Enum.Parse (
				typeof(GameEventType), allItemList[i].ItemDef.GetAttributeValue("eventTime"));
			
			List<Item> itemList = null;
			if (!activitedItemDict.TryGetValue(eventType, out itemList)) {
				itemList = new List<Item>();
				itemList.Add(allItemList[i]);
				activitedItemDict.Add(eventType, itemList);
			} else {
				itemList.Add(allItemList[i]);
				activitedItemDict[eventType] = itemList;
			}
            activitedBuffKeys.Add(allItemList[i].ItemDef.Key);
			// Only the first matching key is removed from the profile's ActivatedItem list, which
			// Awake reads to decide which components to build.
			userProfile.ActivatedItem.Remove(allItemList[i].ItemDef.Key);
		}
	}
	
    // passive trigger for item effect
	public void ItemEventListener(GameEventType eventType, object sender, 
                                                            Hashtable args) {
		// An exception from any item's TriggerEffect is logged and stops the remaining items for
		// that event.
		try {
			List<Item> itemList = null;
			if (this.activitedItemDict.TryGetValue(eventType, out itemList)) {
				foreach(Item item in itemList) {
					item.TriggerEffect(eventType, args);
				}
			}
		} catch (Exception ex) {
			Debug.Log("** EXCEPTION " + ex.Message + ", eventType : " + eventType);
		}
	}
	
    // active trigger for item effect
    public bool UseSlotItem(string key) {
        return UseSlotItem(key, new Hashtable());
    }

	public bool UseSlotItem(string key, Hashtable hashTable) {
		Definition itemDef = itemConfig.GetDefinitionByInternalKey(key);
		Item item = null;
        // An item with a count of 0 is refused before any component is created; a key missing from
        // slotItemQty throws KeyNotFoundException.
        if(slotItemQty[itemDef.Key] -1 < 0) {
            return false;
        }
	
		string className = string.Empty;
		if (itemDef.AttributeMap.ContainsKey("itemClass")) {
			className = (string)itemDef.AttributeMap["itemClass"];
		}
        
        // add a new game object to trigger specific algorithm
		item = (Item) itemParentObject.AddComponent(Type.GetType(className));
        item.ItemDef = itemDef;
        
		if (item.TriggerEffect(GameEventType.PlayerPressItem, hashTable)) {
			// The quantity is spent only when the effect reports success; a count of 2 and a
			// successful trigger leave 1.
			slotItemQty[itemDef.Key]--;
            return true;
        } else {
            return false;
        }
	}
	
    /// <summary>
    /// Fires an item without checking or spending slotItemQty.
    /// </summary>
    public bool TriggerItemEffect(string key) {
        Debug.Log("TriggerItemEffect:" + key);
     
        Definition itemDef = itemConfig.GetDefinitionByInternalKey(key);
		Item item = null;
        // When itemClass is missing, the class name falls back to the second underscore-separated
        // part of the key ("a_B_c" gives "B"). A key with no underscore throws
        // IndexOutOfRangeException here even when itemClass is set.
        string[] keyParts = key.Split('_');
        string className = keyParts[1];
		if (itemDef.AttributeMap.ContainsKey("itemClass")) {
			className = (string)itemDef.AttributeMap["itemClass"];
		}
	
        // add a new game object to trigger specific algorithm

		item = (Item) itemParentObject.AddComponent(Type.GetType(className) );
        item.ItemDef = itemDef;
        
		if (item.TriggerEffect(GameEventType.PlayerPressItem, new Hashtable())) {
            return true;
        } else {
            return false;
        }

    }
}
