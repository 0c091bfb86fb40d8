/*
 * Loads gift definitions from an XML asset and keeps those whose Type attribute is the Daily enum
 * name. It stores them sorted by their numeric Day attribute for the DailyRewardGift property,
 * which loads them on first access if Awake has not run yet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GiftConfiguration : Configuration {

    public const string KEY_GIFT_TYPE   		= "Type";
    public const string KEY_COOKIES   	 		= "Cookies";
    public const string KEY_GEMS   	  			= "Gems";
    public const string KEY_ITEM_GIFT   		= "ItemGift";
    public const string KEY_GIFT_ICON           = "Icon";
	
	enum GiftType{
		Daily
	}

    List<Definition> definitions;
    public TextAsset giftDefinitionXMLName;

    ArrayList dailyRewardGift;
    public ArrayList DailyRewardGift { 
        get {
            if (!DefinitionsLoaded) {
                LoadDefinitions();
            }
            return dailyRewardGift;
        }
    }

    void Awake() {
        configType = ConfigType.Gift;
        LoadDefinitions();
    }

    public void LoadDefinitions() {

        DefinitionXMLName = giftDefinitionXMLName;
        base.ParseDefinitions();

        Dictionary<string, string> paramValues = new Dictionary<string, string>();
        paramValues.Add(KEY_GIFT_TYPE, System.Enum.GetName( typeof(GiftType), GiftType.Daily));
        dailyRewardGift = this.filterByAttributeMap(paramValues);
		
		// Days are parsed as integers, so "10" sorts after "9". For example, Day values "3", "10"
		// and "1" give the order 1, 3, 10. int.Parse throws if a Day is missing or not numeric,
		// and Dictionary.Add throws if one definition appears twice.
		Dictionary<Definition, int> sortList = new Dictionary<Definition, int>();
		for (int count = 0; count < dailyRewardGift.Count; ++count){
			Definition def = (Definition)dailyRewardGift[count];
			sortList.Add( def, int.Parse((string)def.AttributeMap["Day"]) );
		}
		
		IOrderedEnumerable<Definition> ordered = from key in sortList.Keys orderby sortList[key] ascending select key;
		
		dailyRewardGift.Clear();
		dailyRewardGift = new ArrayList(ordered.ToList());
		
        DefinitionsLoaded = true;
    }

}
