/*
 * Loads purchasable package definitions from an XML asset and caches three lists: every package,
 * those whose unitType is the BuyUnit.Gems name, and those whose unitType is Coins. Each getter
 * loads the definitions first if Awake has not run yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PackageConfiguration : Configuration
{

    public const string KEY_PACKAGE_TYPE = "packageType";
    public const string KEY_UNIT_TYPE = "unitType";
    public const string KEY_ICON = "icon";
    public const string KEY_QUANTITY = "quantity";
    public const string KEY_PRICE = "price";



    public TextAsset packageDefinitionXmlName;

    private ArrayList packageList;
    private ArrayList gemPackageList;
    private ArrayList coinPackageList;

    void Awake()
    {
        configType = ConfigType.Package;
        LoadDefinitions();
    }

    public void LoadDefinitions()
    {

        DefinitionXMLName = packageDefinitionXmlName;
        base.ParseDefinitions();

        Dictionary<string, string> externalKeyMap = new Dictionary<string, string>();
        // The empty map is the criteria for packageList. The same dictionary is then cleared and
        // reused, so the gem and coin filters each carry only their own unitType entry.
        packageList = this.filterByAttributeMap(externalKeyMap);
        externalKeyMap.Clear();

        externalKeyMap.Add(KEY_UNIT_TYPE, System.Enum.GetName(typeof(BuyUnit), BuyUnit.Gems));
        gemPackageList = this.filterByAttributeMap(externalKeyMap);
        externalKeyMap.Clear();

        externalKeyMap.Add(KEY_UNIT_TYPE, System.Enum.GetName(typeof(BuyUnit), BuyUnit.Coins));
        coinPackageList = this.filterByAttributeMap(externalKeyMap);

        DefinitionsLoaded = true;

    }


    public ArrayList GetPackageList()
    {
        if (!DefinitionsLoaded)
        {
            LoadDefinitions();
        }

        return packageList;
    }

    public ArrayList GetGemPackageList()
    {
        if (!DefinitionsLoaded)
        {
            LoadDefinitions();
        }

        return gemPackageList;
    }

    public ArrayList GetCoinPackageList()
    {
        if (!DefinitionsLoaded)
        {
            LoadDefinitions();
        }

        return coinPackageList;
    }
}
