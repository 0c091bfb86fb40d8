/*
 * Loads unit definitions from an XML asset and keeps the first filtered entry whose unitType is
 * "Base" plus the list of "EnvUnit" entries. It copies a definition's numbers onto a Character and
 * its attack components. SetupConfig first applies the definition's base attributes; when a level
 * is given, it overrides them with that level's entry, keeping already-applied values for anything
 * the level omits. Buff data is built per call from the definition's "buff" child, with level
 * values taking priority. EnvUnitList and GetEnvUnitListByUnlockLevel load the definitions on
 * first use while DefinitionsLoaded is still false.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class EnvUnitConfiguration : Configuration , IConfiguration{
	private const string KEY_UNIT_TYPE = "unitType";
	private const string KEY_UNLOCK_LEVEL = "unlockLevel";
	private Definition baseDef;	
	private ArrayList envUnitList;

	public TextAsset levelDefinitionXMLName;

	public EnvUnitConfiguration() { }

	public Definition BaseDef
	{
		get {
			return baseDef;
		}
		set {
			baseDef = value;
		}
    }

	public ArrayList EnvUnitList 
	{
		get{
			if( !DefinitionsLoaded ){
				LoadDefinitions();
			}
			return envUnitList;
		}
		set{
			envUnitList=value;
		}
	}

	private void Awake()
	{
		configType=ConfigType.EnvUnit;
		LoadDefinitions();
	}

	public void LoadDefinitions() {
		this.DefinitionXMLName = levelDefinitionXMLName;
		ParseDefinitions();
		
		Dictionary<string, string> condition = new Dictionary<string, string>();
		// Enum.GetName yields the member name, so the filter compares unitType against the text
		// "Base".
		condition.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.Base));
		ArrayList baseDefList = filterByAttributeMap(condition);
		// An XML without a Base unit leaves the list empty, and the ArrayList indexer then throws
		// ArgumentOutOfRangeException.
		baseDef = (Definition) baseDefList[0];

		condition.Clear();
		condition.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.EnvUnit));
		envUnitList = filterByAttributeMap (condition);

		DefinitionsLoaded=true;
	}

	public Character SetupConfig (Definition unitDef, Character paramChar)
	{
		// Level -1 means base attributes only; the level-specific overrides are skipped.
		return SetupConfig (unitDef, paramChar, -1);
	}

	public Character SetupConfig (Definition unitDef, Character paramChar, int level)
	{
		Character generatedChar = paramChar;

		// Only ArgumentException and its subclasses are caught, such as ArgumentNullException from
		// float.Parse on a null string. The rest of the setup is then skipped and the partly
		// configured Character is still returned. A FormatException is not caught.
		try {
			if (unitDef.AttributeMap["maxLife"] != null) {
				generatedChar.MaxHp       = float.Parse ((string) unitDef.AttributeMap ["maxLife"], CultureInfo.InvariantCulture);
				generatedChar.Hp   = generatedChar.MaxHp;
			}

			// Item collections are replaced with fresh empty ones on every call, so a reused
			// Character drops its previous items.
			generatedChar.BasicItemDict= new Dictionary<string, Dictionary<string, string>>();
			generatedChar.ItemList= new Dictionary<string, float>();

			RangedAttack rangedAttack = paramChar.GetComponent<RangedAttack>();
			if( rangedAttack != null ){
				rangedAttack.ClearTarget();
				rangedAttack.Power    = float.Parse (unitDef.GetAttributeValue("rangeAtkDamage"), CultureInfo.InvariantCulture);
				rangedAttack.interval = float.Parse (unitDef.GetAttributeValue("rangeAtkIntervalTime"), CultureInfo.InvariantCulture);
				rangedAttack.CriticalRate = float.Parse (unitDef.GetAttributeValue("rangeAtkCritical"), CultureInfo.InvariantCulture);
			}

			MeleeAttack meleeAttack = paramChar.GetComponent<MeleeAttack>();
			if( meleeAttack != null && unitDef.GetAttributeValue("attackDamage") != null ){
				meleeAttack.ClearTarget();
				meleeAttack.Power    = float.Parse (unitDef.GetAttributeValue("attackDamage"), CultureInfo.InvariantCulture);
				meleeAttack.CriticalRate = float.Parse (unitDef.GetAttributeValue("attackCritical"), CultureInfo.InvariantCulture);
				meleeAttack.interval = float.Parse (unitDef.GetAttributeValue("attackIntervalTime"), CultureInfo.InvariantCulture);
			}

			// Levels count from 1: level 1 reads LevelArray[0] and level 3 reads LevelArray[2].
			if (level != -1) {
				ObjectLevelDefinition levelDef = (ObjectLevelDefinition) unitDef.LevelArray[level - 1];

				if (levelDef.GetAttributeValue("maxLife") != null) {
					generatedChar.MaxHp       = float.Parse ((string) levelDef.GetAttributeValue("maxLife",generatedChar.MaxHp), CultureInfo.InvariantCulture);
					generatedChar.Hp   = generatedChar.MaxHp;
				}

				if( rangedAttack != null ){
					// Each override falls back to the current value written as invariant-culture
					// text, so a missing level attribute keeps the base number. For example, base
					// attackDamage "10" with no level value gives "10", which parses back to 10.
					rangedAttack.Power    = float.Parse ((string) levelDef.GetAttributeValue("rangeAtkDamage",rangedAttack.Power), CultureInfo.InvariantCulture);
					rangedAttack.interval = float.Parse ((string) levelDef.GetAttributeValue("rangeAtkIntervalTime",rangedAttack.interval), CultureInfo.InvariantCulture);
					rangedAttack.CriticalRate = float.Parse ((string) levelDef.GetAttributeValue("rangeAtkCritical",rangedAttack.CriticalRate), CultureInfo.InvariantCulture);
					// Ranged and melee attacks each receive their own list from a separate
					// RetrieveBuffData call.
					rangedAttack.BuffDataList = RetrieveBuffData(unitDef,levelDef);
				}
				if( meleeAttack != null ){
					meleeAttack.Power    = float.Parse ((string) levelDef.GetAttributeValue("attackDamage",meleeAttack.Power), CultureInfo.InvariantCulture);
					meleeAttack.CriticalRate = float.Parse ((string) levelDef.GetAttributeValue("attackCritical",meleeAttack.CriticalRate), CultureInfo.InvariantCulture);
					meleeAttack.interval = float.Parse ((string) levelDef.GetAttributeValue("attackIntervalTime",meleeAttack.interval), CultureInfo.InvariantCulture);
					meleeAttack.BuffDataList = RetrieveBuffData(unitDef,levelDef);
				}

				if (levelDef.GetAttributeValue("resistCritical") != null) {
					generatedChar.ResistCritical = float.Parse ((string) levelDef.GetAttributeValue("resistCritical",generatedChar.ResistCritical), CultureInfo.InvariantCulture);
				}

			}

		}catch(ArgumentException e){
			Debug.Log("** EXCEPTION :" + e.Message + " Configuration Error");
		}

		return generatedChar;
	}

	public bool IsEnvUnitKey(string key) {
		for (int i = 0; i < envUnitList.Count; i++) {
			// Case-insensitive match against the Key of each loaded EnvUnit definition, done by
			// comparing upper-cased strings.
			if (key.ToUpper().Equals((envUnitList[i] as Definition).Key.ToUpper())) {
				return true;
			}
		}
		return false;
	}

	public ArrayList GetEnvUnitListByUnlockLevel(int unlockLevel) {
		if( !DefinitionsLoaded ){
			LoadDefinitions();
		}
		Dictionary<string, string> condition = new Dictionary<string, string> ();
		condition.Add (KEY_UNIT_TYPE, Enum.GetName (typeof(UnitType), UnitType.EnvUnit));
		// The unlock level enters the condition as int.ToString text, for example 3 becomes "3".
		condition.Add (KEY_UNLOCK_LEVEL, unlockLevel.ToString ());

		return filterByAttributeMap(condition);
	}

	public static List<BuffData> RetrieveBuffData(Definition def,ObjectLevelDefinition levelDef){
		// Returns null when the definition has no "buff" child; otherwise a list holding one
		// BuffData.
		if( def.ChildObjectMap != null && def.ChildObjectMap.ContainsKey("buff")){
			List<BuffData> returnList = new List<BuffData>();
			Definition buffDef = (Definition) def.ChildObjectMap["buff"];
			BuffData buffData = new BuffData();
			buffData.id = buffDef.GetAttributeValue("id");
			buffData.visualEffectName = buffDef.GetAttributeValue("visualEffectName");
			buffData.visualEffectAnchor = buffDef.AttributeMap.ContainsKey("visualEffectAnchor")? buffDef.GetAttributeValue("visualEffectAnchor") : "Top";
			buffData.name = buffDef.GetAttributeValue("name");
			// duration, chance and value each prefer the level entry and fall back to the buff
			// definition: buff duration "5" with level duration "8" gives 8.
			if (levelDef.GetAttributeValue("duration") != null) {
				buffData.length  = float.Parse(levelDef.GetAttributeValue("duration"), CultureInfo.InvariantCulture);
			}else{
				buffData.length  = float.Parse(buffDef.GetAttributeValue("duration"), CultureInfo.InvariantCulture);
			}
			if (levelDef.GetAttributeValue("chance") != null) {
				buffData.chance  = float.Parse(levelDef.GetAttributeValue("chance"), CultureInfo.InvariantCulture);
			}else{
				buffData.chance  = float.Parse(buffDef.GetAttributeValue("chance"), CultureInfo.InvariantCulture);
			}
			if (levelDef.GetAttributeValue("value") != null) {
				buffData.value  = float.Parse(levelDef.GetAttributeValue("value"), CultureInfo.InvariantCulture);
			}else{
				buffData.value  = float.Parse(buffDef.GetAttributeValue("value"), CultureInfo.InvariantCulture);
			}

			returnList.Add(buffData);
			return returnList;
		}
		return null;
	}
}
