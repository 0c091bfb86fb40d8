using UnityEngine;
using Xunit;

// The upgrade shop's purchases over the shipped Manager prefab and data, for the default Hero1 profile.
public class UpgradeTests : GameTest
{
	static UserProfile Profile(int coins, int gems)
	{
		Manager.UserProfileManager.RestoreDefaultProfile("Hero1");
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.Coins = coins;
		profile.Gems = gems;
		profile.SaveUserProfile();
		return profile;
	}

	static UpgradeButton Button(Configuration config, Definition def, int level)
	{
		UpgradeButton button = new GameObject("UpgradeButton").AddComponent<UpgradeButton>();
		button.SetupButton(null, PurchaseType.SpecialSkill, config, def, level);
		return button;
	}

	[Fact]
	public void PurchaseSpendsCoinsAndSavesThem()
	{
		UserProfile profile = Profile(100, 7);
		Assert.Equal(70, Manager.UpgradeManager.Purchase(BuyUnit.Coins, 30));
		Assert.Equal(12, Manager.UpgradeManager.Purchase(BuyUnit.Gems, -5));
		profile.ReloadUserProfile();
		Assert.Equal(70, profile.Coins);
		Assert.Equal(12, profile.Gems);
	}

	[Fact]
	public void PurchaseShortOfCoinsAnswersNegativeAndTheRefundRestoresThem()
	{
		UserProfile profile = Profile(50, 0);
		int result = Manager.UpgradeManager.Purchase(BuyUnit.Coins, 80);
		Assert.True(result < 0);
		Manager.UpgradeManager.Purchase(BuyUnit.Coins, -80);
		profile.ReloadUserProfile();
		Assert.Equal(50, profile.Coins);
	}

	[Fact]
	public void PurchaseItemAddsOneAtItsPriceAndSavesIt()
	{
		UserProfile profile = Profile(250, 0);
		Assert.True(Manager.UpgradeManager.PurchaseItem("CI01"));
		Assert.Equal(1, profile.InGameItemQty["CI01"]);
		Assert.Equal(150, profile.Coins);
		profile.ReloadUserProfile();
		Assert.Equal(1, profile.InGameItemQty["CI01"]);
		Assert.Equal(150, profile.Coins);
	}

	[Fact]
	public void PurchaseItemShortOfCashBuysNothing()
	{
		UserProfile profile = Profile(1000, 4);
		Assert.False(Manager.UpgradeManager.PurchaseItem("RI01"));
		profile.ReloadUserProfile();
		Assert.Equal(0, profile.InGameItemQty["RI01"]);
		Assert.Equal(4, profile.Gems);
		Assert.Equal(1000, profile.Coins);
	}

	[Fact]
	public void ClickUpgradeBuysTheNextLevelThatTheProfileReloads()
	{
		UserProfile profile = Profile(0, 25);
		Definition def = Manager.SpConfig.GetDefinitionByInternalKey("HERO1SP01");
		UpgradeButton button = Button(Manager.SpConfig, def, 1);
		button.SendMessage("OnClick");
		Assert.Equal(15, profile.Gems);
		Assert.Equal("2", profile.SPLevel["HERO1SP01"].LevelNum);
		Assert.Equal("2", new UserProfile(Manager.UserProfileManager, "Hero1").GetCurrectLevel(Manager.SpConfig, "HERO1SP01").LevelNum);
		Assert.Equal("20", button.BuyAmountLabel);
	}

	[Fact]
	public void ClickUpgradeShortOfGemsRaisesNotEnoughCash()
	{
		UserProfile profile = Profile(500, 15);
		Manager.UserProfileManager.AddKeyPairConfig("Hero1_HERO1SP01", "2");
		Definition def = Manager.SpConfig.GetDefinitionByInternalKey("HERO1SP01");
		UpgradeButton button = Button(Manager.SpConfig, def, 2);
		bool raised = false;
		BuyUnit raisedUnit = BuyUnit.Coins;
		button.OnNotEnoughCash = unit => { raised = true; raisedUnit = unit; };
		button.ClickUpgrade();
		Assert.True(raised);
		Assert.Equal(BuyUnit.Gems, raisedUnit);
		Assert.True(button.NotEnoughCash);
		profile.ReloadUserProfile();
		Assert.Equal(15, profile.Gems);
		Assert.Equal("2", profile.SPLevel["HERO1SP01"].LevelNum);
	}

	[Fact]
	public void HeroLevelUpRaisesTheProfilesHeroLevel()
	{
		UserProfile profile = Profile(1000, 0);
		Assert.True(Manager.UpgradeManager.PurchaseLevel(Manager.ArmyUnitConfig, Manager.ArmyUnitConfig.GetDefinitionByInternalKey("Hero1")));
		Assert.Equal(2, profile.HeroLevel);
		Assert.Equal(700, profile.Coins);
	}

	[Fact]
	public void ClickUpgradeAtTheMaxLevelBuysNothing()
	{
		UserProfile profile = Profile(0, 100);
		Manager.UserProfileManager.AddKeyPairConfig("Hero1_HERO1SP01", "3");
		UpgradeButton button = Button(Manager.SpConfig, Manager.SpConfig.GetDefinitionByInternalKey("HERO1SP01"), 3);
		button.ClickUpgrade();
		Assert.Equal("---", button.BuyAmountLabel);
		profile.ReloadUserProfile();
		Assert.Equal(100, profile.Gems);
		Assert.Equal("3", profile.SPLevel["HERO1SP01"].LevelNum);
	}
}
