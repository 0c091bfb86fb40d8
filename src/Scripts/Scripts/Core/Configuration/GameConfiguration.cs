/*
 * Loads the game configuration XML and keeps the entries whose ableUpgrade attribute is "1" as the
 * support list. The public constants are attribute keys for replay factors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GameConfiguration : Configuration {
	private const string KEY_ABLE_UPGRADE = "ableUpgrade";
	public const string KEY_COINS_AWARD_FACTOR = "coinsAwardReplayFactor";
	public const string KEY_GEMS_AWARD_FACTOR = "gemsAwardReplayFactor";
	public const string KEY_COINS_LIMIT_FACTOR = "coinsLimitReplayFactor";
	public const string KEY_GEMS_LIMIT_FACTOR = "gemsLimitReplayFactor";
	public const string KEY_MP_LIMIT_FACTOR = "mpLimitReplayFactor";
	public const string KEY_ITEM_LIMIT_FACTOR = "itemsLimitReplayFactor";

	public TextAsset gameConfigXmlName;

	private ArrayList supportList;

	public GameConfiguration() { }

	public ArrayList SupportList 
	{
		// Loads definitions on first access while DefinitionsLoaded is still false, so the getter
		// also works before Awake has run.
		get {
			if (!DefinitionsLoaded) {
				LoadDefinitions();
			}

			return supportList;
		}
		set { supportList = value; }
	}

	public void Awake()
	{
		configType = ConfigType.Game;		
		LoadDefinitions();
	}

	public void LoadDefinitions() {
		DefinitionXMLName = gameConfigXmlName;
		ParseDefinitions();

		Dictionary<string, string> condition = new Dictionary<string, string>();



		condition.Add(KEY_ABLE_UPGRADE, "1");
		supportList = filterByAttributeMap (condition);

		DefinitionsLoaded = true;
	}
}
