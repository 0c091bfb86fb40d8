using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	// What InitScene and the host do: the level, the Manager object, frames until Title; returns the log.
	static string Boot(int width = 720, int height = 1280, float dpi = 320)
	{
		GameCoreScene.Boot(width, height, dpi);
		Assert.Empty(Engine.Exceptions);
		Assert.Equal("Title", Application.loadedLevelName);
		return string.Join("\n", Engine.Logs);
	}

	[Fact]
	public void FirstBootRestoresTheDefaultsAndALaterBootKeepsTheSavedProfile()
	{
		string log = Boot();
		Assert.True(Manager.PanelManager.ScreenPlaneClone.activeSelf);
		Engine.Run(1f);
		Assert.False(Manager.PanelManager.ScreenPlaneClone.activeSelf);
		UserProfileManager upm = Manager.UserProfileManager;
		Assert.Equal(UILayout.PhoneLeft, upm.LayoutSetting);
		Assert.Equal("English", Localization.instance.currentLanguage);
		Assert.Equal("Garfield", Localization.instance.Get(Manager.ArmyUnitConfig.GetDefinitionByInternalKey("Hero1").GetAttributeValue("name")));
		Assert.Equal("0", upm.GetKeyPairConfig("PvpWin"));
		foreach (string hero in new[] { "Hero1", "Hero2", "Hero3" }) {
			Assert.Contains("Finish restore " + hero + " profile", log);
			Assert.Equal("1", upm.GetKeyPairConfig(hero + "_" + hero));
			Assert.Equal("1", upm.GetKeyPairConfig(hero + "_" + Manager.EnvUnitConfig.BaseDef.Key));
			Assert.NotEmpty(upm.GetListConfig(hero + "_SelectedSP"));
			Assert.Equal(7, upm.GetListConfig(hero + "_SummonList").Count);
			Assert.NotEmpty(upm.GetListConfig(hero + "_0_SlotItem"));
		}
		Assert.Equal("0", upm.GetKeyPairConfig("CoinTotal"));
		UserProfile profile = upm.GetSelectedProfile();
		Assert.True(PlayerPrefs.HasKey("SelectedHero"));
		Assert.Equal("Hero1", profile.HeroKey);
		Assert.Equal(0, profile.Coins);
		Assert.Equal(0, profile.Gems);
		Assert.Equal(upm.GetListConfig("Hero1_SelectedSP"), profile.SelectedSP);
		Assert.All(profile.InGameItemQty.Values, q => Assert.Equal(0, q));

		profile.Coins = 1234;
		profile.HeroLevel = 2;
		profile.AllArmyLevel["C01"] = Manager.ArmyUnitConfig.GetSpecificLevel("C01", 2);
		profile.SaveUserProfile();
		Engine.Reset();
		Application.persistentDataPath = prefsFolder;
		log = Boot();

		Assert.DoesNotContain("restore", log);
		profile = Manager.UserProfileManager.GetSelectedProfile();
		Assert.Equal(1234, profile.Coins);
		Assert.Equal(2, profile.HeroLevel);
		Assert.Equal("2", profile.AllArmyLevel["C01"].LevelNum);
	}

	[Fact]
	public void FirstBootOnATabletPicksTheTabletLayout()
	{
		Boot(1536, 2048, 264);
		Assert.Equal(UILayout.Tablet01, Manager.UserProfileManager.LayoutSetting);
	}

	[Fact]
	public void AManagerIsLoadedFromItsPrefabWhenTheSceneHasNone()
	{
		Application.LoadLevel("Title");
		Engine.Frame();
		Assert.Null(GameObject.Find("Manager(Clone)"));
		Assert.NotNull(Manager.ItemConfig.GetItemList());
		Engine.Frame();
		Assert.NotNull(GameObject.Find("Manager(Clone)").GetComponentInChildren<ItemConfiguration>());
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("Hero1_Hero1"));
		Assert.Empty(Engine.Exceptions);
	}
}
