/*
 * Drives the selection screen the way a player would: it sends the UI's OnClick and OnPress
 * messages and steps frames, then reads back what was saved for Hero1. Scene builds a menu scene
 * and saves a fresh Hero1 profile. Open instantiates a panel prefab. Panel, Cells, ClickCell and
 * Next find things by path under the opened clone, so a panel must be open before any of them is
 * called. The table panel and the tabbed panel are both walked through to the InGame load, with
 * their warnings and the Back route. The upgrade scene's unlock notices and a bare tab host are
 * also covered. Saved choices are read through a new UserProfile built from the manager, not the
 * live profile the scene holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The selection screen before a stage (allies, skills, item), over the shipped Manager prefab, data and prefabs, for the default Hero1
// profile.
public class SelectionTests : GameTest
{
	// A menu scene: the PopupRoot with its camera and preloaded popups, the scene's SoundControl, the Manager and a Hero1 profile with
	// the given coins.
	internal static UserProfile Scene(string level, int coins, params string[] popups)
	{
		GameCoreScene.Menu(level, popups);
		SoundControl sound = new GameObject("SoundControl").AddComponent<SoundControl>();
		// The clip list is set by field name to an empty array, so the SoundControl holds a list
		// rather than none.
		GameCoreScene.Set(sound, "CommonSFXList", new AudioClip[0]);
		Manager.UserProfileManager.RestoreDefaultProfile("Hero1");
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.Coins = coins;
		// The coins are saved with the restored default profile, so a UserProfile built later from
		// the manager starts from this state.
		profile.SaveUserProfile();
		Engine.Frame();
		return profile;
	}

	// The scene's panel from its prefab, started.
	internal static void Open(string panel)
	{
		Object.Instantiate(Resources.Load("Prefabs/Menu/" + panel));
		Engine.Frame();
		// Start runs on the first frame after Instantiate; the second frame lets anything set up
		// there show before the tests read labels and cells.
		Engine.Frame();
	}

	static UserProfile Menu(string level, string panel, int coins, params string[] popups)
	{
		UserProfile profile = Scene(level, coins, popups);
		Open(panel);
		return profile;
	}

	static UserProfile SelectMenu()
	{
		// MessagePopup is preloaded so that the warnings in later tests can be fetched through
		// PopupManager.GetPopupByType.
		return Menu("SelectMenu", "SelectionPanel", 0, "MessagePopup");
	}

	static GameObject Panel(string path)
	{
		// Instantiate names its copy with the "(Clone)" suffix, so every path is relative to the
		// opened SelectionPanel; if the panel is not open, Find returns null.
		return GameObject.Find("SelectionPanel(Clone)/" + path);
	}

	static List<SelectTableCell> Cells()
	{
		// The controller's cell list is re-read on each call, because its contents change with the
		// step (allies, then skills, then items).
		return Panel("Table").GetComponent<SelectTableController>().cellList;
	}

	static void ClickCell(string key)
	{
		// Single throws unless exactly one cell has the key; the click goes to the cell's Button
		// child, as a tap would.
		Cells().Single(c => c.Def.Key == key).transform.Find("Button").gameObject.SendMessage("OnClick");
		Engine.Frame();
	}

	static void Next()
	{
		Panel("NextButton").SendMessage("OnClick");
		Engine.Frame();
	}

	[Fact]
	public void TheChosenAlliesSkillAndItemAreSavedForTheBattleAndContinueLoadsIt()
	{
		UserProfile profile = SelectMenu();
		// Set on the live profile after the panel opened; the item step still lists BI01, so the
		// quantity is read when that step is reached.
		profile.BeforeGameItemQty["BI01"] = 2;
		Assert.Equal("Stage 1", Panel("StageLabel").GetComponent<UILabel>().text);
		Assert.Equal("Select Allies", Panel("Title").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "C01", "C02" }, Cells().Select(c => c.Def.Key));
		// C02 is picked before C01; the saved SelectedArmy keeps this click order, and the info
		// panel shows the last one clicked.
		ClickCell("C02");
		ClickCell("C01");
		Assert.Equal("Alley Cat", Panel("InfoPanel/Name").GetComponent<UILabel>().text);
		// Every picked cell is locked, so with both allies chosen the whole table is locked.
		Assert.True(Cells().All(c => c.isLocked));
		Next();
		Assert.Equal("Select Skills", Panel("Title").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "HERO1SP01" }, Cells().Select(c => c.Def.Key));
		// No skill is clicked, yet HERO1SP01 is saved below, so the only skill is already chosen
		// when its step opens.
		Next();
		Assert.Equal(new[] { "BI01" }, Cells().Select(c => c.Def.Key));
		ClickCell("BI01");
		Next();
		GameCoreScene.ThroughLoading();
		Assert.Equal("InGame", Application.loadedLevelName);
		UserProfile saved = new UserProfile(Manager.UserProfileManager, "Hero1");
		Assert.Equal(new[] { "C02", "C01" }, saved.SelectedArmy);
		// Seven summon slots: the two picks sit at indices 2 and 3 in click order, and every other
		// slot holds "Lock".
		Assert.Equal(new[] { "Lock", "Lock", "C02", "C01", "Lock", "Lock", "Lock" }, saved.SelectedSummonArmy);
		Assert.Equal(new[] { "HERO1SP01" }, saved.SelectedSP);
		Assert.Equal(new[] { "BI01" }, saved.ActivatedItem);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WithoutAnAllyNextWarnsAndStaysOnTheAllies()
	{
		SelectMenu();
		Next();
		BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Message);
		Assert.Equal("Choose at least one ally.", popup.transform.Find("Message").GetComponent<UILabel>().text);
		Assert.Equal("Select Allies", Panel("Title").GetComponent<UILabel>().text);
		// The refused Next writes nothing to the Hero1 army summon list.
		Assert.Empty(Manager.UserProfileManager.GetListConfig("Hero1_ArmySummonList"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnAllyTakenOutOfItsSlotFreesTheTableAndBackSavesTheRestForTheUpgradeMenu()
	{
		SelectMenu();
		ClickCell("C01");
		ClickCell("C02");
		// Tapping C01's filled slot takes it out; its table cell unlocks while C02's stays locked.
		Panel("Slots").GetComponentsInChildren<Slot>().Single(s => s.Def.Key == "C01").transform.Find("Button").gameObject.SendMessage("OnClick");
		Engine.Frame();
		Assert.False(Cells().Single(c => c.Def.Key == "C01").isLocked);
		Assert.True(Cells().Single(c => c.Def.Key == "C02").isLocked);
		Panel("BackButton").SendMessage("OnClick");
		GameCoreScene.ThroughLoading();
		Assert.Equal("Upgrade", Application.loadedLevelName);
		// Back saves only the ally left in the slots.
		Assert.Equal(new[] { "C02" }, new UserProfile(Manager.UserProfileManager, "Hero1").SelectedArmy);
		Assert.Empty(Engine.Exceptions);
	}

	// The upgrade scene's UnlockWatcher with its NEW labels (unit, env unit, skill, item) on a visit after reaching the level; its notice, if any.
	static BasicPopup UnlockVisit(UserProfile profile, int level, UILabel[] labels)
	{
		profile.LevelProgress[1] = level;
		// The shared array gets four new disabled labels on every visit, so an enabled label shows
		// that this visit turned it on.
		for (int i = 0; i < 4; i++) (labels[i] = new GameObject("New" + i).AddComponent<UILabel>()).enabled = false;
		GameCoreScene.Set(new GameObject("UnlockWatcher").AddComponent<UnlockWatcher>(), "newLabels", labels);
		Engine.Run(0.5f);
		// Returns null when no unlock popup is open, as the repeat visit below expects.
		return Manager.PopupManager.GetPopupByType(PopupType.Unlock);
	}

	[Fact]
	public void ReachingLevelsTwoAndThreeShowsTheirUnlockNoticesOnce()
	{
		UserProfile profile = Scene("Upgrade", 0, "InfoPopup");
		UILabel[] labels = new UILabel[4];
		foreach (int level in new[] { 2, 3 }) {
			BasicPopup popup = UnlockVisit(profile, level, labels);
			Assert.Equal("Unlocked!", popup.transform.Find("Title").GetComponent<UILabel>().text);
			Assert.Equal(level == 2 ? "Wizard Cat" : "Lazy Stare", popup.transform.Find("ImageText").GetComponent<UILabel>().text);
			Assert.Equal(level == 2, popup.transform.Find("C03") != null);
			// Level 2 turns on label 0 (unit) and level 3 turns on label 2 (skill).
			Assert.True(labels[level == 2 ? 0 : 2].enabled);
			popup.transform.Find("ConfirmButton").gameObject.SendMessage("OnClick");
			Engine.Frame();
		}
		// A third visit at a level already announced shows no popup.
		Assert.Null(UnlockVisit(profile, 3, labels));
		profile.ReloadUserProfile();
		// After reloading, the profile holds 3 as the notified level, which is what keeps the
		// notice from repeating.
		Assert.Equal(3, profile.UnlockNotificationLevel);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheTabbedSelectionSavesEachTabAndContinueLoadsTheGame()
	{
		// No MessagePopup is needed here; BI01 gets one unit, so the item tab offers it.
		Scene("SelectMenu", 0).BeforeGameItemQty["BI01"] = 1;
		Open("SelectTabPanel");
		GameObject panel = GameObject.Find("SelectTabPanel(Clone)");
		// Finds the one SelectButton for a key under the named tab child; Single throws on none or
		// duplicates.
		System.Func<string, string, SelectButton> button = (tab, key) => panel.transform.Find(tab).GetComponentsInChildren<SelectButton>().Single(b => b.Def.Key == key);
		Assert.Equal("Select Allies", panel.transform.Find("Title").GetComponent<UILabel>().text);
		button("Ally", "C01").SendMessage("OnClick");
		button("Ally", "C02").SendMessage("OnClick");
		panel.transform.Find("ContinueButton").SendMessage("OnClick");
		Engine.Frame();
		Assert.Equal("Select Skills", panel.transform.Find("Title").GetComponent<UILabel>().text);
		panel.transform.Find("ContinueButton").SendMessage("OnClick");
		Engine.Frame();
		button("Item", "BI01").SendMessage("OnClick");
		panel.transform.Find("ContinueButton").SendMessage("OnClick");
		GameCoreScene.ThroughLoading();
		Assert.Equal("InGame", Application.loadedLevelName);
		UserProfile saved = new UserProfile(Manager.UserProfileManager, "Hero1");
		// The tabbed panel also saves allies in click order.
		Assert.Equal(new[] { "C01", "C02" }, saved.SelectedArmy);
		Assert.Equal(new[] { "HERO1SP01" }, saved.SelectedSP);
		Assert.Equal(new[] { "BI01" }, saved.ActivatedItem);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheTabbedSkillsTabWithItsSkillTakenOutWarnsAndKeepsTheSavedSkill()
	{
		Menu("SelectMenu", "SelectTabPanel", 0, "MessagePopup");
		GameObject panel = GameObject.Find("SelectTabPanel(Clone)");
		panel.transform.Find("Ally").GetComponentsInChildren<SelectButton>().Single(b => b.Def.Key == "C01").SendMessage("OnClick");
		panel.transform.Find("ContinueButton").SendMessage("OnClick");
		Engine.Frame();
		// After only C01 is picked and Continue is pressed, exactly one slot holds a definition:
		// the skill that was already chosen.
		SlotButton slot = panel.transform.Find("Slots").GetComponentsInChildren<SlotButton>().Single(b => b.Def != null);
		Assert.Equal("HERO1SP01", slot.Def.Key);
		// OnPress(true) on a filled slot takes the skill out.
		slot.SendMessage("OnPress", true);
		panel.transform.Find("ContinueButton").SendMessage("OnClick");
		Engine.Frame();
		Assert.Equal("Select Skills", panel.transform.Find("Title").GetComponent<UILabel>().text);
		BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Message);
		Assert.Equal("Select at least one skill before the battle.", popup.transform.Find("Message").GetComponent<UILabel>().text);
		// The refused Continue leaves the earlier saved skill in place.
		Assert.Equal(new[] { "HERO1SP01" }, new UserProfile(Manager.UserProfileManager, "Hero1").SelectedSP);
		Assert.Empty(Engine.Exceptions);
	}

	// A tab host with no default tab: it starts with no tab shown, and a tab clicked becomes the current one.
	[Fact]
	public void ATabHostWithNoDefaultTabStartsAndShowsTheTabClicked()
	{
		GameObject host = new GameObject("Tabs"), tab = new GameObject("SkillTab");
		// The host stays inactive while its fields are wired, because Unity runs Awake and
		// OnEnable only when it is activated, which happens after the fields are set below.
		host.SetActive(false);
		host.AddComponent<UIPanel>();
		UITabHost tabHost = host.AddComponent<UITabHost>();
		tab.transform.parent = host.transform;
		UITab uiTab = tab.AddComponent<UITab>();
		GameCoreScene.Set(uiTab, "tabHost", tabHost);
		GameCoreScene.Set(uiTab, "panel", tab.AddComponent<UIPanel>());
		GameCoreScene.Set(uiTab, "tabController", tab.AddComponent<UITabController>());
		host.SetActive(true);
		Engine.Frame();
		Assert.Null(tabHost.CurrentTab);
		// The tab becomes current on the click itself, with no frame stepped.
		tab.SendMessage("OnClick");
		Assert.Same(uiTab, tabHost.CurrentTab);
		Assert.Empty(Engine.Exceptions);
	}
}
