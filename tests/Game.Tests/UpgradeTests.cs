/*
 * Exercises the Upgrade menu built from its prefab. Menu seeds a Hero1 profile's coins, gems and
 * skill level, saves it and opens the menu. Tab clicks a tab and returns the grid's buttons, Info
 * clicks a button and returns the Upgrade popup, and Buy presses that popup's buy button. Tests
 * read labels back through Find and Label. Balances are checked on the live profile object, while
 * levels and item counts are checked on a fresh UserProfile loaded from the saved data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The upgrade menu from its shipped prefab: the hero, allies and item tabs, the info popup, the gems-to-coins transfer and the shop, for the
// default Hero1 profile.
public class UpgradeTests : GameTest
{
	// The Upgrade scene with its popups and the menu, for a Hero1 profile with these coins, gems and skill level.
	static UserProfile Menu(int coins, int gems, int skillLevel = 1)
	{
		// The scene is built with the given coins and with the upgrade, transfer, message and shop
		// popups preloaded.
		UserProfile profile = SelectionTests.Scene("Upgrade", coins, "UpgradePopup", "TransferPopup", "MessagePopup", "ShopPopup");
		profile.Gems = gems;
		// The skill's level entry is replaced with the config's entry for skillLevel and saved
		// before the menu opens, so the menu reads it.
		profile.SPLevel["HERO1SP01"] = Manager.SpConfig.GetSpecificLevel("HERO1SP01", skillLevel);
		profile.SaveUserProfile();
		SelectionTests.Open("UpgradeMenu");
		return profile;
	}

	static Transform Find(string path)
	{
		// All paths are relative to the instantiated UpgradeMenu.
		return GameObject.Find("UpgradeMenu(Clone)").transform.Find(path);
	}

	// The tab's buttons, once the tab is clicked.
	static UpgradeButton[] Tab(string tab)
	{
		Find(tab).SendMessage("OnClick");
		// One frame lets the grid fill with the tab's buttons.
		Engine.Frame();
		return Find("List/Grid").GetComponentsInChildren<UpgradeButton>();
	}

	static string Label(Component parent, string path)
	{
		return parent.transform.Find(path).GetComponent<UILabel>().text;
	}

	// The info popup that a click on the button shows.
	static BasicPopup Info(UpgradeButton button)
	{
		button.SendMessage("OnClick");
		Engine.Frame();
		// Returns null when the click opened no popup, as happens for a skill at its maximum
		// level.
		return Manager.PopupManager.GetPopupByType(PopupType.Upgrade);
	}

	static void Buy(BasicPopup info)
	{
		GameCoreScene.Click(info, "BuyButton");
	}

	[Fact]
	public void TheAlliesTabShowsEachAllyWithItsModelAndItsInfoPopupBuysTheNextLevel()
	{
		UserProfile profile = Menu(250, 0);
		UpgradeButton[] buttons = Tab("AllyTab");
		// Each button has exactly one sibling, the ally's model, and its name gives the ally;
		// Single fails if there is none or more than one.
		Assert.Equal(new[] { "C01", "C02", "C03" }, buttons.Select(b => b.transform.parent.Cast<Transform>().Single(t => t != b.transform).name));
		Assert.Equal(new[] { "100", "100", "10" }, new[] { "PriceLabel", "HealthLabel", "AtkLabel" }.Select(l => Label(Find("Center"), l)));
		BasicPopup info = Info(buttons[0]);
		Assert.NotNull(info.transform.Find("Icon/C01").GetComponentInChildren<Character>());
		Assert.Equal(new[] { "Alley Cat", "Lv. 1", "100", "2" }, new[] { "Name", "Level/Label", "BuyButton/Price", "Level/Next" }.Select(l => Label(info, l)));
		Assert.Equal(new[] { "10", "100", "15", "140" }, new[] { "CurrentAtk", "CurrentHP", "NextAtk", "NextHP" }.Select(i => Label(info, "Info/" + i + "/Label")));
		// 250 coins minus the 100 price leaves 150, the saved C01 level becomes 2, and the center
		// shows the next price, 200, and the new health, 140.
		Buy(info);
		Assert.Equal(150, profile.Coins);
		Assert.Equal("2", new UserProfile(Manager.UserProfileManager, "Hero1").AllArmyLevel["C01"].LevelNum);
		Assert.Equal(new[] { "200", "140" }, new[] { "PriceLabel", "HealthLabel" }.Select(l => Label(Find("Center"), l)));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheHeroTabLevelsTheHeroAndItsSkill()
	{
		// 300 coins and 10 gems pay exactly for the hero level and the skill level, so both
		// balances end at zero and the skill's next price reads 20.
		UserProfile profile = Menu(300, 10);
		UpgradeButton[] buttons = Tab("HeroTab");
		BasicPopup info = Info(buttons[0]);
		Assert.Equal(new[] { "Garfield", "300" }, new[] { Label(info, "Name"), Label(info, "BuyButton/Price") });
		Buy(info);
		info = Info(buttons[1]);
		Assert.Equal(new[] { "Lasagna Slam", "10" }, new[] { Label(info, "Name"), Label(info, "BuyButton/Price") });
		Buy(info);
		UserProfile saved = new UserProfile(Manager.UserProfileManager, "Hero1");
		Assert.Equal(2, saved.HeroLevel);
		Assert.Equal("2", saved.SPLevel["HERO1SP01"].LevelNum);
		Assert.Equal(new[] { 0, 0 }, new[] { profile.Coins, profile.Gems });
		Assert.Equal("20", buttons[1].BuyAmountLabel);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASkillLevelShortOfGemsBuysNothingAndOpensTheShop()
	{
		// At skill level 2 the price is 20 gems, as the hero-tab test shows, so 15 gems buy
		// nothing: the shop opens and the level stays at 2.
		UserProfile profile = Menu(500, 15, 2);
		Buy(Info(Tab("HeroTab")[1]));
		Assert.NotNull(Manager.PopupManager.GetPopupByType(PopupType.Shop));
		Assert.Equal(15, profile.Gems);
		Assert.Equal("2", new UserProfile(Manager.UserProfileManager, "Hero1").SPLevel["HERO1SP01"].LevelNum);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASkillAtItsMaxLevelShowsNoPriceAndNoInfoPopup()
	{
		// Level 3 is the skill's maximum, so its price reads --- and a click opens no info popup.
		UserProfile profile = Menu(0, 100, 3);
		UpgradeButton skill = Tab("HeroTab")[1];
		Assert.Equal("---", skill.BuyAmountLabel);
		Assert.Null(Info(skill));
		Assert.Equal(100, profile.Gems);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheItemTabBuysAnItemForCoinsAndOneForGemsEachShownWithItsCurrencyAndNoneShortOfCash()
	{
		UserProfile profile = Menu(100, 5);
		UpgradeButton[] items = Tab("ItemTab");
		UpgradeUICenterController center = Find("Center").GetComponent<UpgradeUICenterController>();
		// Items 0, 2 and 0 again: the first buy spends the 100 coins and the second the 5 gems, so
		// the repeated first item finds no cash and the counts stay at one each.
		foreach (int i in new[] { 0, 2, 0 }) {
			// Recentering makes the center show this item, so its currency icon can be compared
			// with the popup's.
			center.Recenter(items[i].transform);
			BasicPopup info = Info(items[i]);
			Assert.Equal(info.transform.Find("BuyButton/Unit").GetComponent<UISprite>().spriteName, Find("Center/BuyUnitIcon").GetComponent<UISprite>().spriteName);
			Assert.Equal(i == 0 ? "icon_money" : "icon_gems", Find("Center/BuyUnitIcon").GetComponent<UISprite>().spriteName);
			Buy(info);
		}
		UserProfile saved = new UserProfile(Manager.UserProfileManager, "Hero1");
		Assert.Equal(new[] { 1, 1 }, new[] { saved.InGameItemQty["CI01"], saved.InGameItemQty["RI01"] });
		Assert.Equal(new[] { 0, 0 }, new[] { profile.Coins, profile.Gems });
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnAllyShortOfCoinsOpensTheTransferThatMovesGemsToCoinsUntilTheGemsRunOut()
	{
		Menu(50, 1);
		BasicPopup info = Info(Tab("AllyTab")[0]);
		// 50 coins are short of the 100 price, so the price shows red and Buy opens the transfer
		// instead.
		Assert.Equal(Color.red, info.transform.Find("BuyButton/Price").GetComponent<UILabel>().color);
		Buy(info);
		BasicPopup transfer = Manager.PopupManager.GetPopupByType(PopupType.Transfer);
		Assert.Equal(new[] { "1", "100" }, new[] { Label(transfer, "Package/Gems"), Label(transfer, "Package/Coins") });
		// The first press turns the single gem into 100 coins (50 to 150); the second finds no
		// gems and asks about the shop.
		for (int i = 0; i < 2; i++) {
			transfer.transform.Find("Package/Button").SendMessage("OnPress", false);
			Engine.Run(1f);
		}
		Assert.Equal("150", Label(transfer, "CoinInfo/Coins"));
		Assert.Equal("You do not have enough gems. Get more in the shop?", Label(Manager.PopupManager.GetPopupByType(PopupType.Message), "Message"));
		Assert.Empty(Engine.Exceptions);
		// The engine is reset and booted again from the same prefs folder, to prove the 150 coins
		// and 0 gems were saved.
		Engine.Reset();
		Application.persistentDataPath = prefsFolder;
		GameCoreScene.Boot();
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		Assert.Equal(new[] { 150, 0 }, new[] { profile.Coins, profile.Gems });
	}

	[Fact]
	public void TheMenusTransferAndBuyButtonsOpenTheirPopupsAndTheirCloseRefreshesTheTab()
	{
		Menu(50, 1);
		// With 50 coins the first ally is marked short of cash.
		Assert.True(Tab("AllyTab")[0].NotEnoughCash);
		Find("TransferButton").SendMessage("OnClick");
		Engine.Frame();
		BasicPopup transfer = Manager.PopupManager.GetPopupByType(PopupType.Transfer);
		transfer.transform.Find("Package/Button").SendMessage("OnPress", false);
		Engine.Run(1f);
		transfer.transform.Find("CloseButton").SendMessage("OnClick");
		Engine.Run(1f);
		UpgradeButton[] buttons = Find("List/Grid").GetComponentsInChildren<UpgradeButton>();
		// After one transfer the 150 coins cover the first ally but not the third.
		Assert.False(buttons[0].NotEnoughCash);
		Assert.True(buttons[2].NotEnoughCash);

		Find("BuyButton").SendMessage("OnClick");
		Engine.Frame();
		BasicPopup shop = Manager.PopupManager.GetPopupByType(PopupType.Shop);
		// Test purchases are made to succeed before the package click, so the shop grants the
		// package.
		Muneris.VirtualStore.VirtualStore.TestPurchasesSucceed = true;
		shop.GetComponentsInChildren<ShopPackage>().Single(p => p.name.EndsWith("_package2")).SendMessage("OnClick");
		Engine.Frame();
		GameCoreScene.Click(Manager.PopupManager.GetPopupByType(PopupType.Message), "ConfirmButton");
		shop.transform.Find("CloseButton").SendMessage("OnClick");
		Engine.Run(1f);
		// Closing the shop refreshes the tab, and the third ally is affordable.
		Assert.False(Find("List/Grid").GetComponentsInChildren<UpgradeButton>()[2].NotEnoughCash);
		Assert.Empty(Engine.Exceptions);
	}

	// Closing the top panel brings the one under it back to its own depth in the sequence, with the screen plane behind it.
	[Fact]
	public void ClosingTheLastPanelPutsTheOneUnderItBackAtItsDepth()
	{
		SelectionTests.Scene("Upgrade", 0);
		UIPanelGroup first = new GameObject("First").AddComponent<UIPanelGroup>();
		new GameObject("Second").AddComponent<UIPanelGroup>();
		Manager.PanelManager.ShowPanel("First");
		Manager.PanelManager.ShowPanel("Second");
		Manager.PanelManager.CloseLastPanel();
		// After the close, the first panel is back at z -5 with the screen plane just behind it at
		// -4.5.
		Assert.Equal(-5f, first.transform.localPosition.z);
		Assert.Equal(-4.5f, Manager.PanelManager.ScreenPlaneClone.transform.position.z);
	}
}
