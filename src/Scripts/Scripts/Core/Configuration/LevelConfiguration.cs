/*
 * Reads level XML into LevelDefinition objects. Each level is found by the key "level" plus its
 * number padded to three digits, and its named child sections become string dictionaries. Waves
 * are taken in ordinal order of their names. Each wave's unit keys are looked up in the army unit
 * config, then in the environment unit config. Lookups load the XML on demand if Awake has not run
 * yet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LevelConfiguration : Configuration {
	private const string KEY_LEVEL_INTERNAL_KEY = "level";
	private const string KEY_LEVEL_SETTING = "LevelSetting";
	private const string KEY_LIMITED_ITEM = "LimitedItem";
	private const string KEY_AWARD_ITEM = "AwardItem";
	private const string KEY_DISPLAY_ENEMY = "DisplayEnemy";
	private const string KEY_STAGE_BACKGROUNDS = "StageBackgrounds";
	private const string KEY_WAVE_INTERVAL = "waveInterval";
	private const string KEY_CRITICAL_WAVE = "criticalWave";
	private const string KEY_SHOT_ID = "shotID";

	public TextAsset levelDefinitionXMLName;

	private void Awake() {
		configType = ConfigType.Level;
		LoadDefinitions();
	}

	public void LoadDefinitions() {
		DefinitionXMLName = levelDefinitionXMLName;
		ParseDefinitions();
		DefinitionsLoaded = true;
	}

	private Definition GetLevelDefinition(int level) {
		if (!DefinitionsLoaded) {
			LoadDefinitions();
		}
		ArrayList path = new ArrayList();
		// Example: level 7 becomes "level007", while level 1234 stays "level1234".
		path.Add(KEY_LEVEL_INTERNAL_KEY + level.ToString("000"));
		return GetDefinitionByKeyPath(path);
	}

	public Definition GetLevelSetting(int level) {
		return (Definition) GetLevelDefinition(level).ChildObjectMap[KEY_LEVEL_SETTING];
	}

	public int GetTotalLevel() {
		if (!DefinitionsLoaded) {
			LoadDefinitions();
		}
		return DefParser.GetTotalChildren();
	}

	public LevelDefinition GetLevel(int level) {
		Definition levelDef = GetLevelDefinition(level);
		LevelDefinition def = new LevelDefinition();
		def.Level = level;
		def.LevelSetting = ToDictionary(levelDef, KEY_LEVEL_SETTING);
		def.LimitedItem = ToDictionary(levelDef, KEY_LIMITED_ITEM);
		def.AwardItem = ToDictionary(levelDef, KEY_AWARD_ITEM);
		def.DisplayEnemy = ToDictionary(levelDef, KEY_DISPLAY_ENEMY);
		def.StageBackgrounds = ToDictionary(levelDef, KEY_STAGE_BACKGROUNDS);

		// Ordinal order compares character by character, so a name like "w10" sorts before "w2".
		foreach (WaveLevelDefinition waveLevel in levelDef.WaveArray.Values.Cast<WaveLevelDefinition>().OrderBy(w => w.WaveName, System.StringComparer.Ordinal)) {
			WaveDefinition wave = new WaveDefinition();
			// Absent attributes leave the WaveDefinition defaults; present ones must parse as
			// integers.
			if (waveLevel.HasAttribute(KEY_WAVE_INTERVAL)) {
				wave.WaveInterval = int.Parse(waveLevel.GetAttributeValue(KEY_WAVE_INTERVAL));
			}
			if (waveLevel.HasAttribute(KEY_CRITICAL_WAVE)) {
				wave.CriticalWave = int.Parse(waveLevel.GetAttributeValue(KEY_CRITICAL_WAVE));
			}
			// Any shotID makes the wave a story wave.
			if (waveLevel.HasAttribute(KEY_SHOT_ID)) {
				wave.StoryWave = true;
				wave.ShotID = int.Parse(waveLevel.GetAttributeValue(KEY_SHOT_ID));
			}
			for (int i = 0; i < waveLevel.UnitKey.Count; i++) {
				// A key found in neither config fails the assertion, which names the unit and the
				// level.
				Definition army = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(waveLevel.UnitKey[i]) ?? Manager.EnvUnitConfig.GetDefinitionByInternalKey(waveLevel.UnitKey[i]);
				Assertion.AssertNotNull(army, "Army unit " + waveLevel.UnitKey[i] + " of level " + level);
				// UnitKey and UnitCount are read by the same index, so each count belongs to the
				// key at that position.
				wave.AddArmy(army, waveLevel.UnitCount[i]);
			}
			def.AddWave(wave);
		}
		return def;
	}

	private Dictionary<string, string> ToDictionary(Definition levelDef, string childKey) {
		Dictionary<string, string> map = new Dictionary<string, string>();
		// A missing child map or section gives an empty dictionary.
		Definition child = levelDef.ChildObjectMap == null ? null : (Definition) levelDef.ChildObjectMap[childKey];
		if (child != null) {
			foreach (DictionaryEntry entry in child.AttributeMap) {
				map.Add((string) entry.Key, (string) entry.Value);
			}
		}
		return map;
	}
}
