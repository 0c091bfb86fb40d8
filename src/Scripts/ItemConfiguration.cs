/*
 * Loads item definitions from an XML asset and splits them once into cached lists. The lists are:
 * all items, in-game items for both PVE and PVP, PVE-only and PVP-only in-game items, before-game
 * items and currency items. Each split is a filterByAttributeMap call whose criteria are ItemType
 * names or the strings "1" and "0". The getters load the definitions on demand if Awake has not
 * run, while the unlock-level lookup filters again on every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemConfiguration : Configuration
{
    public const int PVE_ITEM_SLOT_LIMIT = 1;
    public const int PVP_ITEM_SLOT_LIMIT = 4;
    public const int ITEM_SET_LIMTT = 2;

    public const string KEY_ITEM_TYPE = "itemType";
    public const string KEY_IS_PVE = "PVE";
    public const string KEY_IS_PVP = "PVP";
    public const string KEY_ITEM_APPEAR_DURATION = "appearDuration";
    public const string KEY_ITEM_RESOURCE_NAME = "resourceName";
    public const string KEY_ITEM_BOX_A = "Box";
    public const string KEY_ITEM_BOX_B = "BoxB";
    public const string KEY_ITEM_HIDDEN = "hidden";
    private const string KEY_UNLOCK_LEVEL = "unlockLevel";
    public const string KEY_ITEM_COINS = "Coins";

    public TextAsset itemDefinitionXmlName;

    private ArrayList itemList;
    private ArrayList sharedInGameItemList;
    private ArrayList pveInGameItemList;
    private ArrayList pvpInGameItemList;

    private ArrayList beforeItemList;
    private ArrayList coinItemList;

    /// <summary>
    /// Unlike the getters below, this property and CoinItemList do not load on demand. They hold
    /// null until LoadDefinitions runs, and a value assigned here is replaced on the next load.
    /// </summary>
    public ArrayList BeforeItemList
    {
        get
        {
            return beforeItemList;
        }
        set
        {
            beforeItemList = value;
        }
    }

    public ArrayList CoinItemList
    {
        get
        {
            return coinItemList;
        }
        set
        {
            coinItemList = value;
        }
    }

    void Awake()
    {
        configType = ConfigType.Item;
        LoadDefinitions();
    }

    public void LoadDefinitions()
    {

        // The inspector asset is assigned before ParseDefinitions on every load so the parse uses
        // this class's XML.
        DefinitionXMLName = itemDefinitionXmlName;
        base.ParseDefinitions();

        Dictionary<string, string> externalKeyMap = new Dictionary<string, string>();
        itemList = this.filterByAttributeMap(externalKeyMap);
        // One dictionary is reused for every filter, so it is cleared between calls. Otherwise
        // earlier criteria would carry over, and Dictionary.Add would throw on the repeated
        // itemType key.
        externalKeyMap.Clear();

        externalKeyMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.InGame));
        // The three in-game filters differ only in the PVE/PVP pair (1/1, 1/0 and 0/1), compared
        // as strings. An item with both flags set to "1" therefore meets the shared criteria and
        // neither single-mode criteria.
        externalKeyMap.Add(KEY_IS_PVE, "1");
        externalKeyMap.Add(KEY_IS_PVP, "1");
        sharedInGameItemList = this.filterByAttributeMap(externalKeyMap);
        externalKeyMap.Clear();

        externalKeyMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.InGame));
        externalKeyMap.Add(KEY_IS_PVE, "1");
        externalKeyMap.Add(KEY_IS_PVP, "0");
        pveInGameItemList = this.filterByAttributeMap(externalKeyMap);
        externalKeyMap.Clear();

        externalKeyMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.InGame));
        externalKeyMap.Add(KEY_IS_PVE, "0");
        externalKeyMap.Add(KEY_IS_PVP, "1");
        pvpInGameItemList = this.filterByAttributeMap(externalKeyMap);
        externalKeyMap.Clear();

        externalKeyMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.BeforeGame));
        beforeItemList = this.filterByAttributeMap(externalKeyMap);
        externalKeyMap.Clear();

        externalKeyMap.Add(KEY_ITEM_TYPE, System.Enum.GetName(typeof(ItemType), ItemType.Currency));
        coinItemList = this.filterByAttributeMap(externalKeyMap);

        DefinitionsLoaded = true;
    }


    public ArrayList GetItemList()
    {
        if (!DefinitionsLoaded)
        {
            LoadDefinitions();
        }

        return itemList;
    }

    public ArrayList GetSharedInGameItemList()
    {
        if (!DefinitionsLoaded)
        {
            LoadDefinitions();
        }

        return sharedInGameItemList;
    }

    public ArrayList GetPVEInGameItemList()
    {
        if (!DefinitionsLoaded)
        {
            LoadDefinitions();
        }

        return pveInGameItemList;
    }

    public ArrayList GetPVPInGameItemList()
    {
        if (!DefinitionsLoaded)
        {
            LoadDefinitions();
        }

        return pvpInGameItemList;
    }

    public ArrayList GetItemListByUnlockLevel(int unlockLevel)
    {
        if (!DefinitionsLoaded)
        {
            LoadDefinitions();
        }

        Dictionary<string, string> externalKeyMap = new Dictionary<string, string>();
        // The level is compared as text, so 5 becomes "5". The result is built fresh on each call
        // and not cached.
        externalKeyMap.Add(KEY_UNLOCK_LEVEL, unlockLevel.ToString());
        return this.filterByAttributeMap(externalKeyMap);
    }
}
