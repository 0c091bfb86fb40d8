using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The configurations over the shipped data (src/Assets/Resources/Data), set up as the Manager prefab holds them.
public class DataTests : GameTest
{
	static TextAsset Data(string name)
	{
		return Resources.Load<TextAsset>("Data/" + name);
	}

	// A "Manager" with its "Configuration" child; each configuration parses its TextAsset in Awake, on activation.
	static GameObject Configurations()
	{
		GameObject manager = new GameObject("Manager");
		manager.SetActive(false);
		manager.AddComponent<Manager>();
		GameObject go = new GameObject("Configuration");
		go.transform.parent = manager.transform;
		go.AddComponent<GameConfiguration>().gameConfigXmlName = Data("game");
		go.AddComponent<ItemConfiguration>().itemDefinitionXmlName = Data("items");
		go.AddComponent<DungeonConfiguration>().dungeoDefinitionXMLName = Data("dungeons");
		go.AddComponent<GiftConfiguration>().giftDefinitionXMLName = Data("gifts");
		go.AddComponent<PopupConfiguration>().dialogDefinitionXMLName = Data("popups");
		go.AddComponent<StoryboardConfiguration>().storyboardDefinitionXMLName = Data("storyboards");
		go.AddComponent<ArmyUnitConfiguration>().armyUnitDefinitionXMLName = Data("armyUnits");
		go.AddComponent<EnvUnitConfiguration>().levelDefinitionXMLName = Data("envUnits");
		go.AddComponent<LevelConfiguration>().levelDefinitionXMLName = Data("levels");
		manager.SetActive(true);
		return manager;
	}

	static List<string> Keys(ArrayList definitions)
	{
		return definitions.ArrayToList().ConvertAll(d => d.Key);
	}

	[Fact]
	public void ItemsAreFilteredByTypeAndGameMode()
	{
		Configurations();
		ItemConfiguration items = Manager.ItemConfig;
		Assert.True(items.DefinitionsLoaded);
		Assert.Equal(new[] { "CI01", "CI03" }, Keys(items.GetSharedInGameItemList()));
		Assert.Equal(new[] { "RI01", "CI23_SkillSpeedUp" }, Keys(items.GetPVEInGameItemList()));
		Assert.Equal(new[] { "CI24_FreezeSkill" }, Keys(items.GetPVPInGameItemList()));
		Assert.Equal(new[] { "BI01" }, Keys(items.BeforeItemList));
		Assert.Equal(new[] { "CI03" }, Keys(items.GetItemListByUnlockLevel(2)));
		Assert.Equal("SkillSpeedUp", items.GetDefinitionByInternalKey("CI24_FreezeSkill").GetAttributeValue("itemClass"));
	}

	[Fact]
	public void ArmyUnitsAreSortedIntoHeroesCreaturesAndEnemies()
	{
		Configurations();
		ArmyUnitConfiguration army = Manager.ArmyUnitConfig;
		Assert.Equal(new[] { "C01", "C02", "C03" }, Keys(army.GetSummonableUnitList()));
		Assert.Equal(new[] { "B01", "B02", "B03" }, Keys(army.GetAutoHeroList()));
		Assert.Equal(new[] { "E01", "E02", "E03" }, Keys(army.GetEnemyUnitList()));
		Assert.Equal(new[] { "C03" }, Keys(army.GetSummonUnitListByUnlockLevel(2)));
		Assert.True(army.IsUnitKey("Hero1"));
		Assert.False(army.IsUnitKey("PortalA"));
		Assert.Equal("PortalA", Manager.EnvUnitConfig.BaseDef.Key);
	}

	[Fact]
	public void SpecificLevelGivesThatLevelOrTheNotUnlockedOne()
	{
		Configurations();
		GameConfiguration game = Manager.GameConfig;
		Assert.Equal(new[] { "mpGeneratorLevel", "SPSlotLimit", "summonSlotLimit" }, Keys(game.SupportList));
		ObjectLevelDefinition second = game.GetSpecificLevel("SPSlotLimit", 2);
		Assert.Equal("2", second.LevelNum);
		Assert.Equal("2", second.GetAttributeValue("size"));
		ObjectLevelDefinition locked = game.GetSpecificLevel("SPSlotLimit", -1);
		Assert.Equal("-1", locked.LevelNum);
		Assert.False(locked.HasAttribute("size"));
		Assert.Equal("-1", game.GetSpecificLevel("SPSlotLimit", 3).LevelNum);
	}

	[Fact]
	public void DungeonStagesMapToLevels()
	{
		Configurations();
		DungeonConfiguration dungeons = Manager.DungeonConfig;
		Assert.Equal(2, dungeons.GetTotalDungeons());
		Assert.Equal(3, dungeons.GetTotalStages(1));
		Assert.Equal(2, dungeons.GetStageLevel(1, 2));
		Assert.Equal(4, dungeons.GetStageLevel(1, 4));
		Assert.Equal(new[] { 2, 1 }, dungeons.GetDungeonStageFromLevel(4));
		Assert.Null(dungeons.GetDungeonStageFromLevel(9));
		Assert.Equal("0,0", dungeons.GetStagePointDefinition(1).GetAttributeValue("2"));
		Assert.Equal(Manager.LevelConfig.GetTotalLevel(), dungeons.GetStageLevel(2, dungeons.GetTotalStages(2)));
	}

	[Fact]
	public void DailyGiftsComeInDayOrder()
	{
		Configurations();
		ArrayList gifts = Manager.GiftConfig.DailyRewardGift;
		Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7" }, gifts.ArrayToList().ConvertAll(d => d.GetAttributeValue("Day")));
		Definition sixth = (Definition)gifts[5];
		Assert.Equal("1", ((Definition)sixth.ChildObjectMap["ItemGift"]).GetAttributeValue("BI01"));
	}

	[Fact]
	public void PopupsAndShotsAreFoundByKeyPath()
	{
		Configurations();
		Hashtable dialog = Manager.PopupConfig.GetDialogSettingHash(1);
		Assert.Equal(PopupType.Dialog, dialog["PopupType"]);
		Hashtable messages = (Hashtable)dialog["MessageList"];
		Assert.Equal(new[] { "txt_Dialog001_1", "txt_Dialog001_2" }, new[] { messages["1"], messages["2"] });
		Hashtable exit = Manager.PopupConfig.GetMessageSettingHash("exit");
		Assert.Equal(PopupType.Message, exit["PopupType"]);
		Assert.Equal("Exit", exit["Title"]);
		Assert.False(Manager.PopupConfig.GetMessageSettingHash("OK").ContainsKey("Message"));
		Assert.Equal(new[] { "action01", "action02" }, Manager.StoryboardConfig.GetShotActionList(1).ConvertAll(d => d.Key));
	}

	[Fact]
	public void LevelGivesItsWavesArmiesAndIntervals()
	{
		Configurations();
		LevelDefinition level = Manager.LevelConfig.GetLevel(3);
		Assert.Equal("80", level.LevelSetting["defaultMP"]);
		Assert.Equal(2, level.StageBackgrounds.Count);
		Assert.Equal("1", level.AwardItem["CI01"]);
		Assert.Equal("bgm_boss", Manager.LevelConfig.GetLevelSetting(3).GetAttributeValue("stageBGM"));

		WaveDefinition story = level.MoveToNextWave();
		Assert.True(story.StoryWave);
		Assert.Equal(1, story.ShotID);
		Assert.Equal(0, story.WaveInterval);
		Assert.Equal(0, story.ArmyCount());

		WaveDefinition army = level.MoveToNextWave();
		Assert.Equal(12, army.WaveInterval);
		Assert.Equal(6, army.ArmyCount());
		Assert.Equal("E01", army.CurrentArmyDef().Key);
		Assert.Equal(2, army.CurrentArmyLv());

		WaveDefinition boss = level.MoveToNextWave();
		Assert.Equal(2, boss.CriticalWave);
		Assert.Equal("Boss", boss.CurrentArmyDef().GetAttributeValue("unitType"));
		Assert.False(level.HasNextWave());

		LevelDefinition level1 = Manager.LevelConfig.GetLevel(1);
		Assert.Equal(-10, level1.MoveToNextWave().CurrentArmyLv());
		Assert.Equal(15, level1.MoveToNextWave().WaveInterval);
	}

	[Fact]
	public void SetupConfigPutsTheLevelStatsOnTheCharacter()
	{
		Configurations();
		ArmyUnitConfiguration army = Manager.ArmyUnitConfig;
		GameObject boss = new GameObject("E03");
		Character character = boss.AddComponent<Character>();
		MeleeAttack melee = boss.AddComponent<MeleeAttack>();

		army.SetupConfig(army.GetDefinitionByInternalKey("E03"), character, 2);
		Assert.Equal(1200f, character.MaxHp);
		Assert.Equal(1200f, character.Hp);
		Assert.Equal(12f, melee.Power);
		Assert.Equal(0.2f, melee.CriticalRate);
		Assert.Equal(2f, melee.interval);
		BuffData stun = melee.BuffDataList.Single();
		Assert.Equal("Stun", stun.id);
		Assert.Equal(0.3f, stun.chance);
		Assert.Equal("1", character.BasicItemDict["Gems"]["prob"]);

		army.SetupConfig(army.GetDefinitionByInternalKey("E03"), character);
		Assert.Equal(800f, character.MaxHp);
		Assert.Equal(8f, melee.Power);
		Assert.Equal(0.2f, melee.BuffDataList.Single().chance);
	}

	[Fact]
	public void MissingOrMalformedDataIsRejected()
	{
		GameObject go = new GameObject("Configuration");
		go.SetActive(false);
		ItemConfiguration items = go.AddComponent<ItemConfiguration>();
		Assert.Throws<InvalidOperationException>(() => items.LoadDefinitions());
		Assert.False(items.DefinitionsLoaded);

		DefinitionParser parser = new DefinitionParser();
		Assert.Throws<InvalidOperationException>(() => parser.ParseObject("<items><object name=\"CI01\"/></items>"));
		Assert.Throws<InvalidOperationException>(() => parser.ParseObject("<object name=\"items\"><object name=\"CI01\"><attribute name=\"PVE\" value=\"\"/></object></object>"));

		items.itemDefinitionXmlName = Data("items");
		items.LoadDefinitions();
		Assert.Throws<InvalidOperationException>(() => items.GetDefinitionByInternalKey("CI01").GetAttributeValue("owner"));
	}

	[Fact]
	public void DecimalPointDataIsReadAlikeUnderADecimalCommaLocale()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			Configurations();
			ArmyUnitConfiguration army = Manager.ArmyUnitConfig;
			GameObject hero = new GameObject("Hero1");
			Character character = hero.AddComponent<Character>();
			MeleeAttack melee = hero.AddComponent<MeleeAttack>();
			character.ResistCritical = 0.25f;
			army.SetupConfig(army.GetDefinitionByInternalKey("Hero1"), character, 2);
			Assert.Equal(1.5f, character.MoveSpeed);
			Assert.Equal(0.1f, melee.CriticalRate);
			Assert.Equal(0.25f, character.ResistCritical);

			GameObject go = new GameObject("SpecialAttacks");
			go.SetActive(false);
			SpecialAttackConfiguration sp = go.AddComponent<SpecialAttackConfiguration>();
			sp.spAttacklDefinitionXMLName = Data("specialAttacks");
			sp.LoadDefinitions();
			SpecialAttack attack = hero.AddComponent<SpecialAttack>();
			sp.SetupConfig(sp.GetDefinitionByInternalKey("HERO1SP02"), attack, 2);
			Assert.Equal(0.15f, attack.CriticalRate);
			Assert.Equal(0.5f, attack.BuffDataList.Single().chance);
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void VerifyCheckGoesThroughTheChildObjects()
	{
		Configurations();
		Manager.ArmyUnitConfig.DefParser.VerifyCheck();
		Assert.Contains("childobject key Gems verify end", Engine.Logs);
		Assert.Contains("childobject key E03 verify end", Engine.Logs);
	}
}
