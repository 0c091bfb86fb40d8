/*
 * Builds a per-dungeon list of Definitions from a dungeon XML asset and answers stage questions
 * from each dungeon's "levelConfig" child. That child's attributes map stage numbers "1", "2", ...
 * to level numbers. Dungeon ids are 1-based: dungeon n sits at list index n - 1 and is looked up
 * under "dungeon" plus n padded to three digits.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DungeonConfiguration : Configuration {
	private const string KEY_DUNGEON_INTERNAL_KEY = "dungeon";
	private const string KEY_LEVEL = "level";
	private const string KEY_LEVEL_CONFIG = "levelConfig";
	private const string KEY_POINT_POS_LIST = "pointPositions";

	private List<Definition> definitions;

	public TextAsset dungeoDefinitionXMLName;

	public DungeonConfiguration() { }
	
	private void Awake()
	{
		configType = ConfigType.Dungeon;		
		LoadDefinitions();
	}
	
	public void LoadDefinitions() {
		DefinitionXMLName = dungeoDefinitionXMLName;
		ParseDefinitions();
		definitions = new List<Definition>();
		// Dungeons are fetched from 1 upward, so list index i holds dungeon i + 1.
		for (int i = 0; i < GetTotalDungeons (); i++) {
			definitions.Add(getDungeonSetting (i + 1));
		}
		DefinitionsLoaded = true;
	}

	public Definition getDungeonSetting(int dungeonId) {
		ArrayList path = new ArrayList();
		// Example: id 7 gives "dungeon007"; ids above 999 keep all their digits, as in
		// "dungeon1234".
		path.Add(KEY_DUNGEON_INTERNAL_KEY+dungeonId.ToString("000"));
		return GetDefinitionByKeyPath(path);
	}

	public int GetTotalStages(int dungeonId) {
		Definition definition = definitions [dungeonId - 1].ChildObjectMap [KEY_LEVEL_CONFIG] as Definition;

		if (definition != null) {
			return definition.AttributeMap.Count;
		}

		return 0;
	}

	public int GetStageLevel(int dungeonId, int stageId) {
		Definition definition = definitions [dungeonId - 1].ChildObjectMap [KEY_LEVEL_CONFIG] as Definition;
		if (definition != null) {
			// Past the last stage, the result is one more than the last stage's level: with stages
			// 1 to 3 at levels 5, 8 and 12, stage 4 or 9 gives 13.
			if( stageId > definition.AttributeMap.Count ){
				return int.Parse( definition.AttributeMap[(definition.AttributeMap.Count).ToString()] as string )+1;
			}
			return int.Parse (definition.AttributeMap [stageId.ToString()] as string);
		}
		return 0;
	}

	public Definition GetStagePointDefinition(int dungeonId) {
		return definitions [dungeonId - 1].ChildObjectMap [KEY_POINT_POS_LIST] as Definition;
	}

	/// <summary>
	/// Scans dungeons in list order and stages from 1 upward. It returns the first match as
	/// {dungeon Id, stage number}, or null when no stage has that level.
	/// </summary>
	public int[] GetDungeonStageFromLevel(int level) {
		for (int i = 0; i < definitions.Count; i++) {
			Definition stageLevelConfig = definitions[i].ChildObjectMap [KEY_LEVEL_CONFIG] as Definition;
			if (stageLevelConfig != null) {
				for (int j = 0; j < stageLevelConfig.AttributeMap.Count; j++) {
					int lv = 	int.Parse(stageLevelConfig.AttributeMap[(j + 1).ToString()] as string);
					if (lv == level) {
						return new int[]{definitions[i].Id,(j + 1)};
					}
				}
			}
		}
		return null;
	}

	public int GetTotalDungeons() {
		return DefParser.GetTotalChildren ();
	}
}
