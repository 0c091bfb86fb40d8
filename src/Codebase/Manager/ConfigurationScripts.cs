/*
 * Loads the achievement definitions from the assigned XML asset on Awake and keeps the subset
 * whose type attribute is map in CompleteMapList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementConfiguration : Configuration
{
	private const string KEY_ACH_TYPE= "type";
	private const string KEY_ACH_TYPE_MAP= "map";

	public const string KEY_ACH_DUNGEON= "dungeon";
	public const string KEY_ACH_STAGE= "stage";

	public TextAsset achDefinitionXmlName;
	private ArrayList completeMapList;
	public ArrayList CompleteMapList{ get{return completeMapList;} }

	void Awake() {
		configType = ConfigType.Achievement;
		LoadDefinitions();
	}

	public void LoadDefinitions()
	{
		DefinitionXMLName = achDefinitionXmlName;
		ParseDefinitions();

		// One-entry filter: the type attribute must equal map.
		Dictionary<string, string> attributeMap= new Dictionary<string, string>();
		attributeMap.Add(KEY_ACH_TYPE, KEY_ACH_TYPE_MAP);
		completeMapList= filterByAttributeMap(attributeMap);

		// Set last, so a caller that sees the flag also finds CompleteMapList filled.
		DefinitionsLoaded = true;
	}
}
