/*
 * Plays the in-game and options scenes through the engine harness and checks the results in time
 * scale, popups, audio sources, saved preferences and the profile. PauseScene, OptionsScene and
 * PvpStage each build one scene and hand back its root object. Tests then click, press Escape or
 * drive the GameCore FSM, and read what changed. Later PVP states are entered by hand with their
 * actions, because nothing else drives them here. Most tests end by requiring Engine.Exceptions to
 * be empty.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// The battle's pause, the options' settings and sound, and the PVP mode as far as the game's code joins it.
public class ModeTests : GameTest
{
	// The in-game scene's pause button with the Pause and Message popups the scene preloads.
	static GameObject PauseScene()
	{
		// Stage 1 is started, the two popups the pause flow opens are registered, and a bare
		// PauseButton is added; one frame lets it start.
		GameCoreScene.Start(1);
		Manager.PopupManager.AddPopController(Resources.Load<PausePopup>("Prefabs/Popup/PausePopup"));
		Manager.PopupManager.AddPopController(Resources.Load<MessagePopup>("Prefabs/Popup/MessagePopup"));
		GameObject button = new GameObject("PauseButton");
		button.AddComponent<PauseButton>();
		Engine.Frame();
		return button;
	}

	[Fact]
	public void ThePauseButtonStopsTheBattleAndContinueResumesIt()
	{
		GameObject button = PauseScene();
		// The click sets timeScale to 0. A second of run time then leaves the player's MP
		// unchanged, showing that the battle clock stopped.
		button.SendMessage("OnClick");
		Engine.Frame();
		Assert.Equal(0, Time.timeScale);
		float mp = MPGenerator.PlayerMP;
		Engine.Run(1);
		Assert.Equal(mp, MPGenerator.PlayerMP);
		// Continue restores timeScale 1 and closes the popup, after which MP grows again over one
		// second.
		GameCoreScene.Click(Manager.PopupManager.GetPopupByType(PopupType.Pause), "ContinueButton");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Manager.PopupManager.IsShowing);
		Engine.Run(1);
		Assert.True(MPGenerator.PlayerMP > mp);
		Assert.Empty(Engine.Exceptions);
	}

	// The pause popup, disabled and enabled again on the way, asks once.
	[Fact]
	public void QuittingFromThePauseAsksFirstAndGoesBackToTheMapUnpaused()
	{
		GameObject button = PauseScene();
		button.SendMessage("OnClick");
		Engine.Frame();
		BasicPopup pause = Manager.PopupManager.GetPopupByType(PopupType.Pause);
		// Even after the popup is switched off and on again, Exit must open exactly one
		// MessagePopup.
		pause.gameObject.SetActive(false);
		pause.gameObject.SetActive(true);
		GameCoreScene.Click(pause, "ExitButton");
		Assert.Single(Object.FindObjectsOfType(typeof(MessagePopup)));
		BasicPopup ask = Manager.PopupManager.GetPopupByType(PopupType.Message);
		Assert.Equal("Leave this stage?", ask.transform.Find("Message").GetComponent<UILabel>().text);
		// Confirming the leave restores timeScale 1 before loading, so the map is not reached
		// paused.
		GameCoreScene.Click(ask, "ConfirmButton");
		Assert.Equal(1, Time.timeScale);
		GameCoreScene.ThroughLoading();
		Assert.Equal("Map", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RestartingFromThePauseReloadsTheStageUnpaused()
	{
		GameObject button = PauseScene();
		button.SendMessage("OnClick");
		Engine.Frame();
		// Restart asks as well. Confirming resets timeScale and reloads InGame.
		GameCoreScene.Click(Manager.PopupManager.GetPopupByType(PopupType.Pause), "RestartButton");
		GameCoreScene.Click(Manager.PopupManager.GetPopupByType(PopupType.Message), "ConfirmButton");
		Assert.Equal(1, Time.timeScale);
		GameCoreScene.ThroughLoading();
		Assert.Equal("InGame", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheBackKeyPausesTheBattleAndThenClosesThePause()
	{
		PauseScene();
		// The first Escape pauses as the button would, and the second closes the pause and resumes
		// the battle.
		GameCoreScene.Escape();
		Assert.Equal(0, Time.timeScale);
		Assert.NotNull(Manager.PopupManager.GetPopupByType(PopupType.Pause));
		GameCoreScene.Escape();
		Assert.Equal(1, Time.timeScale);
		Assert.False(Manager.PopupManager.IsShowing);
		Assert.Empty(Engine.Exceptions);
	}

	// The Options scene: its SoundControl (the scene's menu music and common sounds) and the option panel.
	static GameObject OptionsScene()
	{
		// The game is booted before the Options level loads, and MenuSound runs before the panel
		// is built.
		GameCoreScene.Boot();
		Application.LoadLevel("Options");
		Engine.Frame();
		GameCoreScene.MenuSound();
		GameObject panel = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Menu/OptionPanel"));
		Engine.Frame();
		return panel;
	}

	static AudioSource Playing(string name)
	{
		// Searches every AudioSource in the scene and skips those not playing, so a loaded but
		// silent clip is not returned.
		foreach (AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)))
			if (source.isPlaying && source.clip.name == name) return source;
		return null;
	}

	[Fact]
	public void TheOptionSlidersSaveTheVolumesAndPlayAtThem()
	{
		GameObject panel = OptionsScene();
		// By default the menu music plays at 0.4 and the SFX slider starts full.
		Assert.Equal(0.4f, Playing("menu").volume);
		Assert.Equal(1f, panel.transform.Find("SFXSlider").GetComponent<UISlider>().sliderValue);

		// Setting sliderValue directly changes the playing warning sound's volume at once, with no
		// frame in between.
		panel.transform.Find("SFXSlider").GetComponent<UISlider>().sliderValue = 0.2f;
		Assert.Equal(0.2f, Playing("warning").volume);
		panel.transform.Find("BGMSlider").GetComponent<UISlider>().sliderValue = 0.8f;
		Assert.Equal(0.8f, Playing("menu").volume);
		// At 0.8 the BGM claw sits at x = 265.
		Assert.Equal(new Vector3(265, 0, 0), panel.transform.Find("BGMSlider/Claw").localPosition);

		// Both volumes are kept in the encrypted prefs, and a newly played coin clip takes the SFX
		// volume of 0.2.
		Assert.Equal(0.2f, EncryptedPlayerPrefs.GetFloat("SFXVolume"));
		Assert.Equal(0.8f, EncryptedPlayerPrefs.GetFloat("BGMVolume"));
		Assert.Equal(0.2f, Manager.Audio.Play(GameCoreScene.Clip("coin")).volume);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheOptionStepButtonsMoveTheVolumesOneClawStep()
	{
		GameObject panel = OptionsScene();
		panel.transform.Find("SFXDecreaseButton").SendMessage("OnClick");
		// One decrease step takes SFX from 1 to 0.8, so a step is 0.2. The claw then sits at 265,
		// the same spot the 0.8 BGM slider gave.
		Assert.Equal(0.8f, Playing("warning").volume, 3);
		Assert.Equal(new Vector3(265, 0, 0), panel.transform.Find("SFXSlider/Claw").localPosition);
		// Down to 0.6 and up again ends back at 0.8.
		panel.transform.Find("SFXDecreaseButton").SendMessage("OnClick");
		panel.transform.Find("SFXIncreaseButton").SendMessage("OnClick");
		Assert.Equal(0.8f, EncryptedPlayerPrefs.GetFloat("SFXVolume"), 3);
		panel.transform.Find("BGMIncreaseButton").SendMessage("OnClick");
		// BGM starts at 0.4, so one increase makes 0.6.
		Assert.Equal(0.6f, Playing("menu").volume, 3);
		// From 0.6, the third decrease reaches 0 and the fourth leaves it at 0, putting the claw
		// at the origin.
		for (int i = 0; i < 4; i++) panel.transform.Find("BGMDecreaseButton").SendMessage("OnClick");
		Assert.Equal(0f, EncryptedPlayerPrefs.GetFloat("BGMVolume"), 3);
		Assert.Equal(Vector3.zero, panel.transform.Find("BGMSlider/Claw").localPosition);
		Assert.Empty(Engine.Exceptions);
	}

	// The options' language buttons: each shipped language in its own name; the chosen one is saved, used and marked, also after a reboot.
	[Fact]
	public void ChoosingJapaneseSavesItAndReloadsTheOptionsInItAlsoAfterAReboot()
	{
		GameObject panel = OptionsScene();
		// The language labels are read in child order, each name written in its own language.
		UISysFontLabel[] names = panel.transform.Find("Language").GetComponentsInChildren<UISysFontLabel>();
		Assert.Equal(new[] { "English", "日本語" }, new[] { names[0].Text, names[1].Text });
		// Choosing Japanese reloads the Options scene through loading with the Japanese texts in
		// use.
		panel.transform.Find("Language/Japanese").gameObject.SendMessage("OnClick");
		GameCoreScene.ThroughLoading();
		Assert.Equal("Options", Application.loadedLevelName);
		Assert.Equal("はい", Localization.instance.Get("txt_Yes"));
		// A reset and a fresh boot from the same prefs folder check that the choice was saved.
		Engine.Reset();
		Application.persistentDataPath = prefsFolder;
		panel = OptionsScene();
		Assert.Equal(GameLanguage.Japanese, Manager.UserProfileManager.CurrentLanguage);
		Assert.Equal("はい", Localization.instance.Get("txt_Yes"));
		// The current bar is moved onto the chosen button, and that button's label is tinted.
		Assert.Equal(panel.transform.Find("Language/Japanese").localPosition, panel.transform.Find("Language/CurrentBar").localPosition);
		Assert.Equal(new Color(0.94140625f, 0.20703125f, 0.90625f), panel.transform.Find("Language/Japanese/Label").GetComponent<UISysFontLabel>().color);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASavedLanguageWithNoFileFallsBackToEnglish()
	{
		// Korean is saved both under the encrypted key and in the plain Language pref. Booting
		// finds no texts for it and uses English.
		EncryptedPlayerPrefs.SetString(UserProfileManager.KEY_LANGUAGE, "Korean");
		PlayerPrefs.SetString("Language", "Korean");
		GameCoreScene.Boot();
		Assert.Equal("Do you want to quit the game?", Localization.instance.Get("txt_QuitMessage"));
		// The plain pref is rewritten to English as well.
		Assert.Equal("English", PlayerPrefs.GetString("Language"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheStagePlaysItsBattleMusicAtTheSavedVolumeUntilTheResult()
	{
		GameCoreScene.Boot();
		// The volume set before the stage starts is the one its looping battle music plays at.
		Manager.UserProfileManager.BackgroundMusicVolume = 0.4f;
		GameObject core = GameCoreScene.Start(1);
		AudioSource music = Playing("bgm_stage01");
		Assert.Equal(0.4f, music.volume);
		Assert.True(music.loop);
		// After 1.1 s the enemy portal is killed, 5 s pass and the game is ended. A second later
		// the music has stopped.
		Engine.Run(1.1f);
		GameCoreScene.Kill(core.GetComponent<UnitManager>().EnemyPortal);
		Engine.Run(5);
		GameCoreScene.EndGame(core);
		Engine.Run(1);
		Assert.False(music.isPlaying);
		Assert.Empty(Engine.Exceptions);
	}

	// A PVP battle as the lobby starts it: the InGame scene in PVP mode (with its time-left label), the GameCore FSM's states up to the fight
	// (no waves in PVP) and the opponent's hero, which the PVP service would bring (no server here: spawned through the game's HeroSpawn).
	static GameObject PvpStage()
	{
		GameCoreScene.Boot();
		// GameMode is set before Build, so the stage is built in PVP mode.
		Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVP;
		GameObject core = GameCoreScene.Build(1, "Hero1");
		// A TimeLeft object with a Label child is built under InGamePanel, and its UILabel is
		// assigned to the panel's timeLeftLabel field.
		GameObject time = new GameObject("TimeLeft");
		time.transform.parent = GameObject.Find("InGamePanel").transform;
		GameObject label = new GameObject("Label");
		label.transform.parent = time.transform;
		GameCoreScene.Set(GameObject.Find("InGamePanel").GetComponent<InGamePanel>(), "timeLeftLabel", label.AddComponent<UILabel>());
		GameCoreScene.Play(core);
		Assert.Empty(Engine.Exceptions);
		UnitManager units = core.GetComponent<UnitManager>();
		// The enemy hero is spawned at x = -180, at the height of the player's hero, and is stored
		// as SummonedEnemyHero.
		units.SummonedEnemyHero = units.HeroSpawn("Hero2", new Vector3(-180, units.SummonedHero.transform.position.y, 5), UnitOwner.Enemy);
		Engine.Frame();
		return core;
	}

	[Fact]
	public void KillingTheOpponentsHeroWinsThePvpBattleItsCoinsAndARecordedWin()
	{
		GameObject core = PvpStage();
		Engine.Run(1.1f);
		GameCoreScene.Kill(core.GetComponent<UnitManager>().SummonedEnemyHero);
		// A PVP win pays 100 coins, which are also counted in CoinTotal, and raises PvpWin to 1.
		ResultPopup result = GameCoreScene.Result(core, 3);
		Assert.Equal("100", result.transform.Find("Frame/Coins").GetComponent<UILabel>().text);
		Assert.Equal("100", Manager.UserProfileManager.GetKeyPairConfig("CoinTotal"));
		Assert.Equal("1", Manager.UserProfileManager.GetKeyPairConfig("PvpWin"));
		// OK on the result fires FINISHED on the GameCore FSM.
		result.transform.Find("Frame/OkButton").gameObject.SendMessage("OnClick");
		Assert.Equal("FINISHED", core.GetComponent<PlayMakerFSM>().Fsm.LastEventName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AfterALostPvpBattleTheLobbyKeepsTheFirstFourPvpSlotsAndOnlyStockedItemsAfterThem()
	{
		GameObject core = PvpStage();
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		// Seven slot keys, CI03 among them twice, with only CI24_FreezeSkill given a stock here.
		profile.SlotItemKey[1] = new List<string> { "CI01", "CI03", "CI23_SkillSpeedUp", "RI01", "CI24_FreezeSkill", "BI01", "CI03" };
		profile.InGameItemQty["CI24_FreezeSkill"] = 1;
		// Killing the player's own hero loses the battle: 50 coins, PvpLose 1 and PvpWin written
		// as 0.
		GameCoreScene.Kill(core.GetComponent<UnitManager>().SummonedHero);
		ResultPopup result = GameCoreScene.Result(core, 3);
		Assert.Equal("50", result.transform.Find("Frame/Coins").GetComponent<UILabel>().text);
		Assert.Equal("50", Manager.UserProfileManager.GetKeyPairConfig("CoinTotal"));
		Assert.Equal("1", Manager.UserProfileManager.GetKeyPairConfig("PvpLose"));
		Assert.Equal("0", Manager.UserProfileManager.GetKeyPairConfig("PvpWin"));

		result.transform.Find("Frame/OkButton").gameObject.SendMessage("OnClick");
		// The GameEnd state is entered with a LoadStage action, which trims the slot list before
		// the lobby loads.
		core.GetComponent<PlayMakerFSM>().Fsm.EnterState("GameEnd", new LoadStage { gameCoreObject = new FsmOwnerDefault() });
		// The first four slots are kept whatever their stock. After them only the stocked
		// CI24_FreezeSkill remains, so BI01 and the second CI03 drop out.
		Assert.Equal(new[] { "CI01", "CI03", "CI23_SkillSpeedUp", "RI01", "CI24_FreezeSkill" }, profile.SlotItemKey[1]);
		GameCoreScene.ThroughLoading();
		Assert.Equal("Lobby", Application.loadedLevelName);
		Assert.Equal(GamePlayMode.PVP, profile.GameMode);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void APvpDrawAwardsTheKillLeadOverTheOpponentAndRecordsNoResult()
	{
		GameObject core = PvpStage();
		UnitManager units = core.GetComponent<UnitManager>();
		// Three enemy units killed against one player unit gives a lead of two kills.
		for (int i = 0; i < 3; i++) GameCoreScene.Kill(units.UnitSpawn("C01", new Vector3(-100, 80, 5), UnitOwner.Enemy).GetComponentInChildren<Character>());
		GameCoreScene.Kill(units.UnitSpawn("C01", new Vector3(100, 80, 5), UnitOwner.Player).GetComponentInChildren<Character>());
		core.GetComponent<LevelManager>().ProcessGameEnd(PlayerWinLose.Draw);
		// The draw pays 27 coins and raises neither PvpWin nor PvpLose.
		ResultPopup result = GameCoreScene.Result(core, 3);
		Assert.Equal("27", result.transform.Find("Frame/Coins").GetComponent<UILabel>().text);
		Assert.Equal("27", Manager.UserProfileManager.GetKeyPairConfig("CoinTotal"));
		Assert.Equal("0", Manager.UserProfileManager.GetKeyPairConfig("PvpWin"));
		Assert.Equal("0", Manager.UserProfileManager.GetKeyPairConfig("PvpLose"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AfterAPvpBattleThePlayerIsAskedToPlayTheOpponentAgain()
	{
		PlayMakerFSM fsm = PvpStage().GetComponent<PlayMakerFSM>();
		Manager.PopupManager.AddPopController(Resources.Load<MessagePopup>("Prefabs/Popup/MessagePopup"));
		// The AskRetry state runs its action with fresh, unset FSM variables.
		fsm.Fsm.EnterState("AskRetry", new AskRetry { gameObject = new FsmOwnerDefault(), playerDisconnect = new FsmInt(), receiveRetryRequest = new FsmBool() });
		Engine.Frame();
		BasicPopup popup = Manager.PopupManager.GetPopupByType(PopupType.Message);
		Assert.Equal("Play again with the same opponent?", popup.transform.Find("Message").GetComponent<UILabel>().text);
		// Confirming the question fires FINISHED on the FSM.
		GameCoreScene.Click(popup, "ConfirmButton");
		Assert.Equal("FINISHED", fsm.Fsm.LastEventName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void APvpBattlesItemButtonsAreThePvpSlotsItems()
	{
		GameObject core = PvpStage();
		// Four slot buttons from the prefab are built under PhoneLeft/ItemControl with indexes 0
		// to 3 before ItemSetup runs.
		GameObject items = new GameObject("ItemControl");
		items.transform.parent = GameObject.Find("PhoneLeft").transform;
		SlotItemButton[] buttons = new SlotItemButton[4];
		for (int i = 0; i < 4; i++) {
			buttons[i] = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/UI/InGame/SlotItemButton"))).GetComponent<SlotItemButton>();
			buttons[i].transform.parent = items.transform;
			buttons[i].buttonIndex = i;
		}
		core.GetComponent<PlayMakerFSM>().RunAction(new ItemSetup());
		// The PVP slots yield CI01 and CI03, so buttons 2 and 3 get no item.
		Assert.Equal(new[] { "CI01", "CI03", null, null }, System.Array.ConvertAll(buttons, b => b.ItemKey));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void APvpBattleCannotBePaused()
	{
		PvpStage();
		GameObject button = new GameObject("PauseButton");
		button.AddComponent<PauseButton>();
		Engine.Frame();
		// In PVP the pause button deactivates itself once it starts, and a click on it changes
		// neither the time scale nor the popups.
		Assert.False(button.activeSelf);
		button.SendMessage("OnClick");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Manager.PopupManager.IsShowing);
	}
}
