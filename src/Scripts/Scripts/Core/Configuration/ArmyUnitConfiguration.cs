/*
 * Loads army unit definitions from an XML asset and keeps four lists built from them: all units,
 * summonable units, auto heroes, and enemies with bosses appended. Every public getter goes
 * through Loaded(), so a call made before Awake still parses the file first. SetupConfig copies
 * one unit definition, overlaid with one level's attributes, onto a Character: its health,
 * critical resistance, move speed, basic items and drop items, and the power, critical rate,
 * interval and buffs of each attack or healing component it carries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class ArmyUnitConfiguration : Configuration, IConfiguration {
	private const string KEY_UNIT_TYPE = "unitType";
	private const string KEY_UNLOCK_LEVEL = "unlockLevel";
	private const string KEY_BASIC_ITEM = "basicItem";
	private const string KEY_DROP_ITEM = "dropItem";

	public TextAsset armyUnitDefinitionXMLName;

	private ArrayList armyUnitList;
	private ArrayList summonableUnitList;
	private ArrayList autoHeroList;
	private ArrayList enemyUnitList;

	private void Awake() {
		configType = ConfigType.ArmyUnit;
		LoadDefinitions();
	}

	public void LoadDefinitions() {
		DefinitionXMLName = armyUnitDefinitionXMLName;
		ParseDefinitions();
		// An empty condition map is passed here, and its result is kept as the full unit list.
		armyUnitList = filterByAttributeMap(new Dictionary<string, string>());
		summonableUnitList = FilterByUnitType(UnitType.SummonUnit);
		autoHeroList = FilterByUnitType(UnitType.SummonHero);
		enemyUnitList = FilterByUnitType(UnitType.EnemyUnit);
		// Bosses are appended after the enemy units, so the enemy list holds ordinary enemies
		// first and bosses after them.
		enemyUnitList.AddRange(FilterByUnitType(UnitType.Boss));
		// This is set last, so Loaded() keeps calling LoadDefinitions until a full load has
		// finished.
		DefinitionsLoaded = true;
	}

	private ArrayList FilterByUnitType(UnitType unitType) {
		Dictionary<string, string> condition = new Dictionary<string, string>();
		// The unit type is matched by its enum name, for example UnitType.Boss becomes "Boss".
		condition.Add(KEY_UNIT_TYPE, unitType.ToString());
		return filterByAttributeMap(condition);
	}

	/// <summary>
	/// This lazy guard lets callers that run before Awake trigger the parse themselves.
	/// </summary>
	private ArmyUnitConfiguration Loaded() {
		if (!DefinitionsLoaded) {
			LoadDefinitions();
		}
		return this;
	}

	public ArrayList GetArmuUnitList() {
		return Loaded().armyUnitList;
	}

	public ArrayList GetSummonableUnitList() {
		return Loaded().summonableUnitList;
	}

	public ArrayList GetAutoHeroList() {
		return Loaded().autoHeroList;
	}

	public ArrayList GetEnemyUnitList() {
		return Loaded().enemyUnitList;
	}

	/// <summary>
	/// Unlike the cached lists, this result is filtered again on every call.
	/// </summary>
	public ArrayList GetSummonUnitListByUnlockLevel(int unlockLevel) {
		Dictionary<string, string> condition = new Dictionary<string, string>();
		condition.Add(KEY_UNIT_TYPE, UnitType.SummonUnit.ToString());
		condition.Add(KEY_UNLOCK_LEVEL, unlockLevel.ToString());
		return Loaded().filterByAttributeMap(condition);
	}

	public bool IsUnitKey(string key) {
		return Loaded().GetDefinitionByInternalKey(key) != null;
	}

	public Character SetupConfig(Definition unitDef, Character paramChar) {
		return SetupConfig(unitDef, paramChar, -1);
	}

	public Character SetupConfig(Definition unitDef, Character paramChar, int level) {
		Character generatedChar = paramChar;

		// The unit's base attributes are copied first, and each attribute of the requested level
		// then overwrites the same key. For example, a base moveSpeed of 2 and a level moveSpeed
		// of 3 gives 3, while keys found only in the base are kept.
		ObjectLevelDefinition levelDef = new ObjectLevelDefinition(level.ToString());
		levelDef.AttributeMap = new Hashtable(unitDef.AttributeMap);
		foreach (DictionaryEntry entry in GetSpecificLevel(unitDef.Key, level).AttributeMap) {
			levelDef.AttributeMap[entry.Key] = entry.Value;
		}

		// maxLife is applied only when present, and it also refills Hp to the new maximum.
		if (levelDef.GetAttributeValue("maxLife") != null) {
			generatedChar.MaxHp = float.Parse(levelDef.GetAttributeValue("maxLife"), CultureInfo.InvariantCulture);
			generatedChar.Hp = generatedChar.MaxHp;
		}
		// Values are parsed with the invariant culture, so "1.5" reads as 1.5 whatever the device
		// locale.
		generatedChar.ResistCritical = float.Parse((string) levelDef.GetAttributeValue("resistCritical", generatedChar.ResistCritical), CultureInfo.InvariantCulture);
		generatedChar.MoveSpeed = float.Parse((string) levelDef.GetAttributeValue("moveSpeed", generatedChar.MoveSpeed), CultureInfo.InvariantCulture);

		// New dictionaries are made on every call, so items from an earlier setup of the same
		// Character are dropped.
		generatedChar.BasicItemDict = new Dictionary<string, Dictionary<string, string>>();
		generatedChar.ItemList = new Dictionary<string, float>();
		if (unitDef.ChildObjectMap != null && unitDef.ChildObjectMap.ContainsKey(KEY_BASIC_ITEM)) {
			Hashtable basicItems = ((Definition) unitDef.ChildObjectMap[KEY_BASIC_ITEM]).ChildObjectMap;
			ArrayList itemKeys = new ArrayList(basicItems.Keys);
			// Keys are sorted ordinally so basic items are inserted in a fixed order; "item10"
			// sorts before "item2".
			itemKeys.Sort(StringComparer.Ordinal);
			foreach (string itemKey in itemKeys) {
				Dictionary<string, string> itemAttributes = new Dictionary<string, string>();
				foreach (DictionaryEntry entry in ((Definition) basicItems[itemKey]).AttributeMap) {
					itemAttributes.Add((string) entry.Key, (string) entry.Value);
				}
				generatedChar.BasicItemDict.Add(itemKey, itemAttributes);
			}
		}
		if (unitDef.ChildObjectMap != null && unitDef.ChildObjectMap.ContainsKey(KEY_DROP_ITEM)) {
			foreach (DictionaryEntry entry in ((Definition) unitDef.ChildObjectMap[KEY_DROP_ITEM]).AttributeMap) {
				// Each attribute of the dropItem child becomes an entry that maps the item key to
				// its parsed number.
				generatedChar.ItemList.Add((string) entry.Key, float.Parse((string) entry.Value, CultureInfo.InvariantCulture));
			}
		}

		// A single buff list is built once and the same list object is assigned to every action
		// below.
		List<BuffData> buffDataList = EnvUnitConfiguration.RetrieveBuffData(unitDef, levelDef);
		SetupAction(paramChar.GetComponent<MeleeAttack>(), levelDef, "attackDamage", "attackCritical", "attackIntervalTime", buffDataList);
		SetupAction(paramChar.GetComponent<RangedAttack>(), levelDef, "rangeAtkDamage", "rangeAtkCritical", "rangeAtkIntervalTime", buffDataList);
		SetupAction(paramChar.GetComponent<PowerAttack>(), levelDef, "powerAtkDamage", "powerAtkCritical", "powerAtkIntervalTime", buffDataList);
		// The healing spell takes only its power from rangeHeal and reuses the ranged attack's
		// critical and interval keys.
		SetupAction(paramChar.GetComponent<HealingSpell>(), levelDef, "rangeHeal", "rangeAtkCritical", "rangeAtkIntervalTime", buffDataList);
		return generatedChar;
	}

	/// <summary>
	/// A component the character lacks comes in as null and is skipped; otherwise its target is
	/// cleared before the new stats are written.
	/// </summary>
	private void SetupAction(Action action, ObjectLevelDefinition levelDef, string powerKey, string criticalKey, string intervalKey, List<BuffData> buffDataList) {
		if (action != null) {
			action.ClearTarget();
			action.Power = float.Parse((string) levelDef.GetAttributeValue(powerKey, action.Power), CultureInfo.InvariantCulture);
			action.CriticalRate = float.Parse((string) levelDef.GetAttributeValue(criticalKey, action.CriticalRate), CultureInfo.InvariantCulture);
			action.interval = float.Parse((string) levelDef.GetAttributeValue(intervalKey, action.interval), CultureInfo.InvariantCulture);
			action.BuffDataList = buffDataList;
		}
	}
}
