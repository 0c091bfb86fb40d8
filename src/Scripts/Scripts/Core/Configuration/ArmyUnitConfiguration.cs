using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// The units that fight: heroes, auto-heroes, summonable creatures and enemies, with their levels.
public class ArmyUnitConfiguration : Configuration, IConfiguration {
	private const string KEY_UNIT_TYPE = "unitType";
	private const string KEY_UNLOCK_LEVEL = "unlockLevel";
	private const string KEY_BUFF = "buff";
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
		armyUnitList = filterByAttributeMap(new Dictionary<string, string>());
		summonableUnitList = FilterByUnitType(UnitType.SummonUnit);
		autoHeroList = FilterByUnitType(UnitType.SummonHero);
		enemyUnitList = FilterByUnitType(UnitType.EnemyUnit);
		enemyUnitList.AddRange(FilterByUnitType(UnitType.Boss));
		DefinitionsLoaded = true;
	}

	private ArrayList FilterByUnitType(UnitType unitType) {
		Dictionary<string, string> condition = new Dictionary<string, string>();
		condition.Add(KEY_UNIT_TYPE, unitType.ToString());
		return filterByAttributeMap(condition);
	}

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

	// The unit's own attributes, overridden by those of the given level (-1: none).
	public Character SetupConfig(Definition unitDef, Character paramChar, int level) {
		Hashtable stats = new Hashtable(unitDef.AttributeMap);
		foreach (DictionaryEntry entry in GetSpecificLevel(unitDef.Key, level).AttributeMap) {
			stats[entry.Key] = entry.Value;
		}
		if (stats["maxLife"] != null) {
			paramChar.MaxHp = Stat(stats, "maxLife", 0);
			paramChar.Hp = paramChar.MaxHp;
		}
		paramChar.ResistCritical = Stat(stats, "resistCritical", paramChar.ResistCritical);
		paramChar.MoveSpeed = Stat(stats, "moveSpeed", paramChar.MoveSpeed);
		SetupDropItems(unitDef, paramChar);

		List<BuffData> buffs = RetrieveBuffData(unitDef, stats);
		SetupAction(paramChar.GetComponent<MeleeAttack>(), stats, "attackDamage", "attackCritical", "attackIntervalTime", buffs);
		SetupAction(paramChar.GetComponent<RangedAttack>(), stats, "rangeAtkDamage", "rangeAtkCritical", "rangeAtkIntervalTime", buffs);
		SetupAction(paramChar.GetComponent<PowerAttack>(), stats, "powerAtkDamage", "powerAtkCritical", "powerAtkIntervalTime", buffs);
		SetupAction(paramChar.GetComponent<HealingSpell>(), stats, "rangeHeal", "rangeAtkCritical", "rangeAtkIntervalTime", buffs);
		return paramChar;
	}

	// basicItem: per item (Coins, Gems, MP) its quantity and prob; dropItem: item key -> prob.
	private void SetupDropItems(Definition unitDef, Character character) {
		character.BasicItemDict = new Dictionary<string, Dictionary<string, string>>();
		character.ItemList = new Dictionary<string, float>();
		Definition basicItems = ChildDefinition(unitDef, KEY_BASIC_ITEM);
		if (basicItems != null && basicItems.ChildObjectMap != null) {
			foreach (Definition item in basicItems.ChildObjectMap.Values.Cast<Definition>().OrderBy(d => d.Key, StringComparer.Ordinal)) {
				character.BasicItemDict.Add(item.Key, item.AttributeMap.Cast<DictionaryEntry>().ToDictionary(e => (string) e.Key, e => (string) e.Value));
			}
		}
		Definition dropItems = ChildDefinition(unitDef, KEY_DROP_ITEM);
		if (dropItems != null) {
			foreach (DictionaryEntry entry in dropItems.AttributeMap) {
				character.ItemList.Add((string) entry.Key, float.Parse((string) entry.Value));
			}
		}
	}

	private Definition ChildDefinition(Definition def, string key) {
		return def.ChildObjectMap == null ? null : (Definition) def.ChildObjectMap[key];
	}

	private void SetupAction(Action action, Hashtable stats, string powerKey, string criticalKey, string intervalKey, List<BuffData> buffs) {
		if (action == null) {
			return;
		}
		action.ClearTarget();
		action.Power = Stat(stats, powerKey, action.Power);
		action.CriticalRate = Stat(stats, criticalKey, action.CriticalRate);
		action.interval = Stat(stats, intervalKey, action.interval);
		action.BuffDataList = buffs;
	}

	private float Stat(Hashtable stats, string key, float defaultValue) {
		return stats[key] == null ? defaultValue : float.Parse((string) stats[key]);
	}

	private List<BuffData> RetrieveBuffData(Definition unitDef, Hashtable stats) {
		Definition buffDef = ChildDefinition(unitDef, KEY_BUFF);
		if (buffDef == null) {
			return null;
		}
		Hashtable buffStats = new Hashtable(buffDef.AttributeMap);
		foreach (string key in new string[] { "duration", "chance", "value" }) {
			if (stats[key] != null) {
				buffStats[key] = stats[key];
			}
		}
		BuffData buffData = new BuffData();
		buffData.id = buffDef.GetAttributeValue("id");
		buffData.name = buffDef.GetAttributeValue("name");
		buffData.visualEffectName = buffDef.GetAttributeValue("visualEffectName");
		buffData.visualEffectAnchor = buffDef.AttributeMap.ContainsKey("visualEffectAnchor") ? buffDef.GetAttributeValue("visualEffectAnchor") : "Top";
		buffData.length = Stat(buffStats, "duration", 0);
		buffData.chance = Stat(buffStats, "chance", 0);
		buffData.value = Stat(buffStats, "value", 0);
		return new List<BuffData> { buffData };
	}
}
