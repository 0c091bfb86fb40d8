/*
 * Drives the menu side of the game through the engine harness. Each test builds a menu scene with
 * SceneOf, which loads the level with its preloaded popups, restores the Hero1 default profile and
 * runs one frame. The test then acts through popups, panels and managers and checks labels, the
 * reloaded profile and saved key pairs. Helpers such as VisitOnDay, Package, MapPanel, MapIcons
 * and ReachedDungeonTwo each set up one situation and return what the test inspects. Profile
 * values are mostly read after ReloadUserProfile, so they show what was saved rather than only
 * what is held in memory, and most tests end by requiring Engine.Exceptions to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Out of battle: the daily gift, map achievements, the shop, the map and dungeon selection and the popups, over the shipped Manager
// prefab, data and popup prefabs, for the default Hero1 profile.
public class MetaTests : GameTest
{
	// What a menu scene holds: the PopupRoot with its camera and preloaded popups, then the Manager and a Hero1 profile.
	static UserProfile Scene(params string[] popups)
	{
		// Map is the level used unless a test needs another scene; the Options, Profile and Title
		// tests call SceneOf directly for that.
		return SceneOf("Map", popups);
	}

	static UserProfile SceneOf(string level, params string[] popups)
	{
		// The level and its popups are built first, and the profile is reset on the Manager
		// afterwards.
		GameCoreScene.Menu(level, popups);
		Manager.UserProfileManager.RestoreDefaultProfile("Hero1");
		// One frame lets the new scene's components start before the profile is handed back.
		Engine.Frame();
		// The selected profile is returned so tests can change it, save it and reload it.
		return Manager.UserProfileManager.GetSelectedProfile();
	}

	/// <summary>
	/// Shows the "exit" message setting with a handler that records every answer, checks its text
	/// and Yes label, then presses Cancel.
	/// </summary>
	[Fact]
	public void AYesNoMessageAnswersTheHandlerWithThePressedButton()
	{
		Scene("MessagePopup");
		List<PopupResponse> answers = new List<PopupResponse>();
		BasicPopup popup = Manager.PopupManager.ShowPopup(r => answers.Add(r), Manager.PopupConfig.GetMessageSettingHash("exit"));
		Engine.Frame();
		Assert.Equal("Leave this stage?", popup.transform.Find("Message").GetComponent<UILabel>().text);
		Assert.Equal("Yes", popup.transform.Find("ConfirmButton/Label").GetComponent<UILabel>().text);
		Assert.True(Manager.PopupManager.IsShowing);
		// The handler hears three answers in order: FinishShow when showing ends, Cancel from the
		// button, and FinishHide when hiding ends.
		GameCoreScene.Click(popup, "CancelButton");
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Cancel, PopupResponse.FinishHide }, answers);
		Assert.False(Manager.PopupManager.IsShowing);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the popup
		// object was destroyed on hide and not merely deactivated.
		Assert.True(popup == null);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// A fresh Hero1 profile is owed the day-one gift, and showing the popup both displays the
	/// cycle and grants that gift.
	/// </summary>
	[Fact]
	public void TheFirstDailyGiftIsDayOnesAndIsGivenOnceADay()
	{
		UserProfile profile = Scene("DailyRewardPopup");
		Assert.True(Manager.DailyRewardManager.HasDailyReward());
		Manager.DailyRewardManager.ShowDailyRewardPopup();
		Engine.Frame();
		BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.DailyReward);
		Assert.Equal("Day 1", popup.transform.Find("Day1/DayLabel").GetComponent<UILabel>().text);
		// All seven days are laid out at once, so Day7's gem label is already filled on day one.
		Assert.Equal("5", popup.transform.Find("Day7/GemsLabel").GetComponent<UILabel>().text);
		// Today's day is drawn white and later days grey at half brightness.
		Assert.Equal(Color.white, popup.transform.Find("Day1/Gems").GetComponent<UISprite>().color);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), popup.transform.Find("Day2/Gems").GetComponent<UISprite>().color);
		// After reloading, 200 coins and LastAwardDay 1 show that the day-one gift was saved.
		profile.ReloadUserProfile();
		Assert.Equal(200, profile.Coins);
		Assert.Equal(1, Manager.UserProfileManager.LastAwardDay);
		Assert.False(Manager.DailyRewardManager.HasDailyReward());
		// Closing and showing the popup again on the same day grants nothing more, so the coins
		// stay at 200.
		GameCoreScene.Click(popup, "CloseButton");
		Manager.DailyRewardManager.ShowDailyRewardPopup();
		Engine.Frame();
		profile.ReloadUserProfile();
		Assert.Equal(200, profile.Coins);
		Assert.Empty(Engine.Exceptions);
	}

	// A visit to the map on the given day of the gifts' cycle, the last gift having been given on lastDay; the profile as it is saved then.
	static UserProfile VisitOnDay(int day, int lastDay)
	{
		UserProfile profile = Scene("DailyRewardPopup");
		// Setting FirstAwardDayTime day - 1 days back makes today that day of the cycle: day 2
		// puts the start at yesterday, and day 4 puts it three days ago.
		Manager.UserProfileManager.FirstAwardDayTime = System.DateTime.Today.AddDays(1 - day);
		// LastAwardDay is the last day rewarded. The gap between it and today's day decides
		// whether the cycle goes on or starts over.
		Manager.UserProfileManager.LastAwardDay = lastDay;
		Manager.DailyRewardManager.ShowDailyRewardPopup();
		Engine.Frame();
		profile.ReloadUserProfile();
		return profile;
	}

	/// <summary>
	/// Day 1 was given yesterday, so today is day 2 and its gift follows on without a restart.
	/// </summary>
	[Fact]
	public void TheNextDayGivesTheSecondGiftWithItsItem()
	{
		// Day 2 adds 100 coins to day one's 200 and gives one CI01.
		UserProfile profile = VisitOnDay(2, 1);
		Assert.Equal(300, profile.Coins);
		Assert.Equal(1, profile.InGameItemQty["CI01"]);
		Assert.Equal(2, Manager.UserProfileManager.LastAwardDay);
	}

	/// <summary>
	/// Today is day 4 but the last gift was on day 2, so day 3 was missed. The cycle restarts from
	/// today and gives day one's 200 coins rather than day 4's gift.
	/// </summary>
	[Fact]
	public void AComebackAfterAMissedDayStartsTheGiftsAgain()
	{
		UserProfile profile = VisitOnDay(4, 2);
		Assert.Equal(200, profile.Coins);
		Assert.Equal(System.DateTime.Today, Manager.UserProfileManager.FirstAwardDayTime);
		Assert.Equal(1, Manager.UserProfileManager.LastAwardDay);
	}

	// The first PVP win's one-off reward, pending until the player next reaches the map: given there once, with its popup.
	[Fact]
	public void APendingOneOffRewardIsGivenOnceWhenTheMapIsNextReached()
	{
		UserProfile profile = Scene("RewardPopup");
		// Two rounds process the same key before each map visit, yet coins, gems and RI01 stay at
		// 500, 5 and 1 after the second round, and the popup only appears on the first.
		for (int visit = 0; visit < 2; visit++) {
			// Processing the key only records it; MapPanel then reaches the map, where it is paid
			// out.
			Manager.DailyRewardManager.ProcessOneOffReward(DailyRewardManager.KEY_PVP_FIRST_WON);
			MapPanel();
			profile.ReloadUserProfile();
			Assert.Equal(new[] { 500, 5, 1 }, new[] { profile.Coins, profile.Gems, profile.InGameItemQty["RI01"] });
			BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Reward);
			// The Reward popup must exist on the first visit and be absent on the second.
			Assert.Equal(visit == 0, popup != null);
			if (popup != null) {
				Assert.Equal("You won a reward!", popup.transform.Find("Message").GetComponent<UILabel>().text);
				GameCoreScene.Click(popup, "ConfirmButton");
			}
		}
		// Nothing stays pending after both visits, so a repeated key is neither paid twice nor
		// left waiting.
		Assert.Empty(Manager.UserProfileManager.PendRewardList);
		Assert.Empty(Engine.Exceptions);
	}

	// The shop popup's package of the given key, as the player sees it.
	static ShopPackage Package(string key)
	{
		// The shop needs one frame to lay out its packages before they can be found.
		BasicPopup shop = Manager.PopupManager.ShowPopup(PopupType.Shop);
		Engine.Frame();
		// Every shop opened through this helper must have its free-coins button hidden.
		Assert.False(shop.transform.Find("FreeCoinsButton").gameObject.activeSelf);
		// Package objects are named with an underscore before the key, and Single fails the test
		// unless exactly one of them matches.
		return shop.GetComponentsInChildren<ShopPackage>().Single(p => p.name.EndsWith("_" + key));
	}

	[Fact]
	public void AShopPackagePaidForCreditsItsCoins()
	{
		UserProfile profile = Scene("ShopPopup", "MessagePopup");
		ShopPackage package = Package("package2");
		Assert.Equal("6000", package.transform.Find("Quantity").GetComponent<UILabel>().text);
		// The virtual store's test switch makes the purchase succeed. The failure test leaves this
		// switch unset and takes the failure path.
		Muneris.VirtualStore.VirtualStore.TestPurchasesSucceed = true;
		package.SendMessage("OnClick");
		// A message popup is already up right after the click, before the frame in which the coins
		// arrive.
		Assert.NotNull(Manager.PopupManager.GetPopupByType(PopupType.Message));
		Engine.Frame();
		profile.ReloadUserProfile();
		Assert.Equal(6000, profile.Coins);
		// PaidMoneyTotal keeps the price paid as text: 4.99 for package2, whose 6000 coins are
		// credited.
		Assert.Equal("4.99", Manager.UserProfileManager.GetKeyPairConfig("PaidMoneyTotal"));
		Assert.Equal("You got 6000.", Manager.PopupManager.GetPopupByType(PopupType.Message).transform.Find("Message").GetComponent<UILabel>().text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AFailedPurchaseCreditsNothing()
	{
		UserProfile profile = Scene("ShopPopup", "MessagePopup");
		// The click on package5 fails, so neither its gems nor any payment is recorded.
		Package("package5").SendMessage("OnClick");
		Engine.Frame();
		profile.ReloadUserProfile();
		Assert.Equal(0, profile.Gems);
		// A failed purchase writes no PaidMoneyTotal at all, so the key is null rather than "0".
		Assert.Null(Manager.UserProfileManager.GetKeyPairConfig("PaidMoneyTotal"));
		Assert.Equal("Purchase failed", Manager.PopupManager.GetPopupByType(PopupType.Message).transform.Find("Title").GetComponent<UILabel>().text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ClearingTheFirstDungeonReachesItsMapAchievement()
	{
		// With the current stage at 3 and dungeon 1's progress at 3, Advance moves the profile
		// past the first dungeon.
		UserProfile profile = Scene();
		profile.CurrentStage = 3;
		profile.LevelProgress[1] = 3;
		profile.Advance();
		Manager.AchManager.ProcessMapAchievemnt();
		// The second call finds nothing new, so the list keeps a single ach_map01.
		Manager.AchManager.ProcessMapAchievemnt();
		Assert.Equal(new[] { "ach_map01" }, Manager.UserProfileManager.loadAchievementList());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheGoogleStoreRecordsOneNewAchievementACall()
	{
		UserProfile profile = Scene();
		profile.LevelProgress[2] = 2;
		Manager.AchManager.ProcessMapAchievemnt();
		Assert.Equal(new[] { "ach_map01" }, Manager.UserProfileManager.loadAchievementList());
		Manager.AchManager.ProcessMapAchievemnt();
		Assert.Equal(new[] { "ach_map01", "ach_map02" }, Manager.UserProfileManager.loadAchievementList());
	}

	// The Map scene's panel for the profile's current stage; it returns the stage label.
	static string MapPanel()
	{
		// The panel is built from its prefab, and two seconds of run time let it finish opening
		// before the label is read.
		Object.Instantiate(Resources.Load("Prefabs/Map/MapPanel"));
		Engine.Run(2f);
		// Unity names the instance with a (Clone) suffix, and every Find path on the panel relies
		// on it.
		return GameObject.Find("MapPanel(Clone)/StageLabel").GetComponent<UILabel>().text;
	}

	[Fact]
	public void TheMapsFirstStageStartsTheGameThroughTheLoadingScene()
	{
		Scene("DailyRewardPopup");
		// On a fresh profile, Continue on stage 1 goes straight to InGame through the loading
		// scene.
		Assert.Equal("Stage 1", MapPanel());
		Assert.True(GameObject.Find("MapPanel(Clone)/RewardButton").activeSelf);
		GameObject.Find("MapPanel(Clone)/ContinueButton").SendMessage("OnClick");
		GameCoreScene.ThroughLoading();
		Assert.Equal("InGame", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ALaterStageShowsItsLevelAndGoesToTheUpgradeMenu()
	{
		UserProfile profile = Scene();
		// Dungeon 2, stage 1 is shown as Stage 4, so stage numbers run on across dungeons, after
		// the three stages of dungeon 1.
		profile.LevelProgress[2] = 1;
		profile.CurrentDungeon = 2;
		profile.CurrentStage = 1;
		Assert.Equal("Stage 4", MapPanel());
		// This panel holds four image buttons.
		Assert.Equal(4, GameObject.Find("MapPanel(Clone)").GetComponentsInChildren<UIEnhancedImageButton>().Length);
		GameObject.Find("MapPanel(Clone)/ContinueButton").SendMessage("OnClick");
		GameCoreScene.ThroughLoading();
		// From this later stage, Continue leads to the Upgrade scene instead of InGame.
		Assert.Equal("Upgrade", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	// The dungeon icons of the Map scene's panel, first dungeon first.
	static DungeonIcon[] MapIcons()
	{
		MapPanel();
		// GetComponentsInChildren returns the icons in hierarchy order, which the tests take as
		// dungeon order.
		return GameObject.Find("MapPanel(Clone)/DungeonIcons").GetComponentsInChildren<DungeonIcon>();
	}

	[Fact]
	public void ALockedDungeonIsShownLockedAndTakesNoClick()
	{
		Scene();
		DungeonIcon[] icons = MapIcons();
		// On a fresh profile, dungeon 2 is locked. Its lock shows, its collider is off so taps
		// miss it, and its sprite is the _off variant, while open dungeon 1 uses _on.
		DungeonIcon open = icons[0], locked = icons[1];
		Assert.True(locked.lockImage.enabled);
		Assert.False(locked.collider.enabled);
		Assert.Equal("map_icon02_off", locked.iconImage.spriteName);
		Assert.Equal("Cellar", locked.nameLabel.text);
		Assert.False(open.lockImage.enabled);
		Assert.Equal("map_icon01_on", open.iconImage.spriteName);
	}

	// The map of a profile that has reached the priced dungeon 2 with the given gems; it returns dungeon 2's icon.
	static DungeonIcon ReachedDungeonTwo(int gems)
	{
		UserProfile profile = Scene("DungeonPopup");
		// Progress in dungeon 2 without buying it leaves the icon locked but clickable, and the
		// save lets the gems survive the reloads the tests do.
		profile.LevelProgress[2] = 1;
		profile.CurrentDungeon = 2;
		profile.Gems = gems;
		profile.SaveUserProfile();
		DungeonIcon icon = MapIcons()[1];
		Assert.True(icon.lockImage.enabled);
		Assert.True(icon.collider.enabled);
		// The click opens the dungeon popup, which needs a frame before its Confirm button is
		// pressed.
		icon.SendMessage("OnClick");
		Engine.Frame();
		GameCoreScene.Click(Manager.PopupManager.GetPopupByType(PopupType.Dungeon), "ConfirmButton");
		return icon;
	}

	[Fact]
	public void BuyingTheSelectedLockedDungeonChargesItsGems()
	{
		// Dungeon 2 costs 30 gems here: 70 becomes 40, and the dungeon unlocks.
		DungeonIcon icon = ReachedDungeonTwo(70);
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.ReloadUserProfile();
		Assert.Equal(40, profile.Gems);
		Assert.True(profile.IsDungeonUnlocked(2));
		Assert.False(icon.lockImage.enabled);
		Assert.False(icon.collider.enabled);
		Assert.Equal("map_icon02_on", icon.iconImage.spriteName);
		// A reset and a reload of Map from the same prefs folder check that the unlock and the 40
		// gems were saved, not only held in memory.
		Engine.Reset();
		Application.persistentDataPath = prefsFolder;
		Application.LoadLevel("Map");
		Engine.Frame();
		icon = MapIcons()[1];
		Assert.False(icon.lockImage.enabled);
		Assert.False(icon.collider.enabled);
		Assert.Equal(40, Manager.UserProfileManager.GetSelectedProfile().Gems);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ShortOfGemsTheDungeonPurchaseIsRolledBack()
	{
		// 20 gems are short of the 30 this dungeon costs. Nothing is charged, the dungeon stays
		// locked and clickable, and the popup is closed.
		DungeonIcon icon = ReachedDungeonTwo(20);
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.ReloadUserProfile();
		Assert.Equal(20, profile.Gems);
		Assert.False(profile.IsDungeonUnlocked(2));
		Assert.True(icon.lockImage.enabled);
		Assert.True(icon.collider.enabled);
		Assert.False(Manager.PopupManager.IsShowing);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ConfirmingTheOptionsResetRestoresTheDefaultProfile()
	{
		// Progress is saved first, so the reset has saved data to undo.
		UserProfile profile = SceneOf("Options", "MessagePopup");
		profile.HeroLevel = 3;
		profile.Coins = 500;
		profile.LevelProgress[2] = 1;
		profile.SaveUserProfile();
		GameCoreScene.MenuSound();
		Object.Instantiate(Resources.Load("Prefabs/Menu/OptionPanel"));
		Engine.Frame();
		// Reset asks first with its own title and message, and only Confirm restores the default
		// profile.
		GameObject.Find("OptionPanel(Clone)/ResetButton").SendMessage("OnClick");
		BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Message);
		Assert.Equal("Reset", popup.transform.Find("Title").GetComponent<UILabel>().text);
		Assert.Equal("Reset all progress?", popup.transform.Find("Message").GetComponent<UILabel>().text);
		GameCoreScene.Click(popup, "ConfirmButton");
		// The same profile object shows level 1, no coins and dungeon 1 as the last, so the reset
		// works on the selected profile in place.
		Assert.Equal(1, profile.HeroLevel);
		Assert.Equal(0, profile.Coins);
		Assert.Equal(1, profile.GetLastDungeon());
		Assert.False(Manager.PopupManager.IsShowing);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheHeroScreenDescribesThePickedHeroResetsItAndContinuesWithIt()
	{
		SceneOf("Profile", "MessagePopup");
		GameCoreScene.MenuSound();
		Manager.UserProfileManager.ReceivedWelcomeGift = true;
		// The key pair Hero3_Hero3 holds that hero's level as text, so "2" shows as Lv. 2 once the
		// hero is picked.
		Manager.UserProfileManager.AddKeyPairConfig("Hero3_Hero3", "2");
		GameObject screen = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Menu/UserProfilePanel"));
		Engine.Frame();
		UILabel description = screen.transform.Find("Description").GetComponent<UILabel>();
		Assert.StartsWith("Garfield is a lazy cat", description.text);
		// Picking Hero3 swaps the description to that hero's and shows its level.
		screen.transform.Find("Hero3Button").SendMessage("OnClick");
		Assert.StartsWith("Nermal is the cutest kitten", description.text);
		Assert.Equal("Lv. 2", screen.transform.Find("Info").GetComponent<UILabel>().text);
		// The reset button acts on press rather than on click, and asks for confirmation before
		// the level goes back to 1.
		screen.transform.Find("ResetButton").SendMessage("OnPress", true);
		GameCoreScene.Click(Manager.PopupManager.GetPopupByType(PopupType.Message), "ConfirmButton");
		Assert.Equal("Lv. 1", screen.transform.Find("Info").GetComponent<UILabel>().text);
		// Continue makes the picked hero the selected one.
		screen.transform.Find("ContinueButton").SendMessage("OnClick");
		Assert.Equal("Hero3", Manager.UserProfileManager.GetSelectedHero());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EscapeOnTheMapClosesThePopupFirstAndThenGoesBackToTheTitle()
	{
		// Escape works in layers. With a popup open it only closes the popup and stays on Map;
		// with none open it leaves for Title through loading.
		Scene("DailyRewardPopup");
		MapPanel();
		GameObject reward = GameObject.Find("MapPanel(Clone)/RewardButton");
		reward.SendMessage("OnClick");
		// Clicking the reward button hides the button as it opens the gift popup.
		Assert.False(reward.activeSelf);
		Assert.True(Manager.PopupManager.IsShowing);
		GameCoreScene.Escape();
		Assert.False(Manager.PopupManager.IsShowing);
		Assert.Equal("Map", Application.loadedLevelName);
		GameCoreScene.Escape();
		GameCoreScene.ThroughLoading();
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EscapeOnTheTitleAsksToQuitAndTheBackButtonCancelsIt()
	{
		// On Title, Escape asks to quit. A second Escape cancels the question, and a third asks
		// again, whose Confirm loads the Quit level.
		SceneOf("Title", "MessagePopup");
		Object.Instantiate(Resources.Load("Prefabs/Menu/Title"));
		GameCoreScene.Escape();
		BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Message);
		Assert.Equal("Do you want to quit the game?", popup.transform.Find("Message").GetComponent<UILabel>().text);
		GameCoreScene.Escape();
		Assert.False(Manager.PopupManager.IsShowing);
		GameCoreScene.Escape();
		GameCoreScene.Click(Manager.PopupManager.GetPopupByType(PopupType.Message), "ConfirmButton");
		Assert.Equal("Quit", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	// A popup prefab whose buttons have no labels assigned still sets up, shows its buttons and answers them.
	[Fact]
	public void AMessagePopupWithNoButtonLabelsStillAnswersItsButtons()
	{
		Scene("MessagePopup");
		// The first preloaded popup is the message prefab. Clearing its label fields on the prefab
		// means the shown copy has none either.
		BasicPopup prefab = GameObject.Find("PopupRoot").GetComponent<PopupRoot>().preloadPopupList[0];
		GameCoreScene.Set(prefab, "confirmButtonLabel", null);
		GameCoreScene.Set(prefab, "cancelButtonLabel", null);
		List<PopupResponse> answers = new List<PopupResponse>();
		BasicPopup popup = Manager.PopupManager.ShowPopup(r => answers.Add(r), Manager.PopupConfig.GetMessageSettingHash("exit"));
		Engine.Frame();
		// Without labels to set, Cancel still shows and Confirm still answers Confirm.
		Assert.True(popup.transform.Find("CancelButton").gameObject.activeSelf);
		GameCoreScene.Click(popup, "ConfirmButton");
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Confirm, PopupResponse.FinishHide }, answers);
		Assert.Empty(Engine.Exceptions);
	}

	// A daily gift of several of one item credits them all.
	[Fact]
	public void ADailyGiftOfSeveralItemsCreditsThemAll()
	{
		UserProfile profile = Scene("DailyRewardPopup");
		((Definition)Manager.GiftConfig.GetDefinitionByInternalKey("2").ChildObjectMap["ItemGift"]).AttributeMap["CI01"] = "3";
		// As in VisitOnDay(2, 1), day 1 was given yesterday, so day 2's gift is due now.
		Manager.UserProfileManager.FirstAwardDayTime = System.DateTime.Today.AddDays(-1);
		Manager.UserProfileManager.LastAwardDay = 1;
		Manager.DailyRewardManager.ShowDailyRewardPopup();
		Engine.Frame();
		profile.ReloadUserProfile();
		Assert.Equal(3, profile.InGameItemQty["CI01"]);
	}

	[Fact]
	public void APopupsCloseButtonClosesItAndAnswersClose()
	{
		Scene("MessagePopup");
		List<PopupResponse> answers = new List<PopupResponse>();
		// This overload opens the popup by type instead of by a message setting.
		BasicPopup popup = Manager.PopupManager.ShowPopup(PopupType.Message, r => answers.Add(r));
		Engine.Frame();
		// A close button is built by hand under the popup, with its PopupClose pointed at that
		// popup.
		GameObject close = new GameObject("CornerCloseButton");
		close.transform.parent = popup.transform;
		close.AddComponent<PopupClose>().popController = popup;
		close.SendMessage("OnClick");
		Engine.Frame();
		// Close is an answer distinct from Cancel, and it is still framed by FinishShow and
		// FinishHide.
		Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Close, PopupResponse.FinishHide }, answers);
		Assert.True(popup == null);
		Assert.Empty(Engine.Exceptions);
	}
}
