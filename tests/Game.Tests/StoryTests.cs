/*
 * Drives the story and the new player's tutorial end to end through scene helpers. StoryScene
 * builds a battle level and plays the core FSM up to its wave. Act steps one actor FSM through a
 * single walk or dialog. ScrolledScene assembles an opening or ending scroll under a UI root. The
 * tests chain these with GameCoreScene's boot, loading and click helpers, then check loaded level
 * names, saved prefs, popup texts, skill power and unit lists, and every test finishes by
 * asserting that the engine recorded no exceptions.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// The story (DramaDirector's storyboard shots, the opening) and the tutorial of a new player, as the game's code joins them.
public class StoryTests : GameTest
{
	// The InGame scene with what the story needs of it: the camera that follows the actors, the dialog among the
	// preloaded popups, a two-floor tower's staircase icons; then the GameCore FSM's states up to the battle, as GameCoreScene.Start plays them.
	static GameObject StoryScene(int level)
	{
		// Builds the level with Hero1 and C01; the lines up to Play wire the panel, popups and
		// director before the core FSM runs, so that the story's first frames find them.
		GameObject core = GameCoreScene.Build(level, "Hero1", "C01");
		GameObject.Find("Main Camera").AddComponent<CameraMovePortrait>();
		InGamePanel panel = GameObject.Find("InGamePanel").GetComponent<InGamePanel>();
		// The collector gets the same panel instance found above, so the popups and the in-game
		// panel refer to one object.
		GameObject.Find("PopupRoot").GetComponent<InGameObjectCollector>().ingamePanel = panel;
		// The staircase prefab and the two group transforms are set as named fields on the panel,
		// so the two-floor tower's icons have somewhere to go.
		GameCoreScene.Set(panel, "staircaseIconPrefab", Resources.Load<StaircaseIcon>("Prefabs/UI/InGame/StaircaseIcon"));
		GameCoreScene.Set(panel, "staircaseIconGroupLeft", new GameObject("StaircaseIconsLeft").transform);
		GameCoreScene.Set(panel, "staircaseIconGroupRight", new GameObject("StaircaseIconsRight").transform);
		// Registering DialogPopup here is what lets TriggerDialog in Act find a dialog to show.
		Manager.PopupManager.AddPopController(Resources.Load<DialogPopup>("Prefabs/Popup/DialogPopup"));
		// The director's level-loaded hook is called by hand for the current level, before Play,
		// so the storyboard is ready when the FSM reaches the wave.
		Manager.DramaDirector.OnLevelWasLoaded(Application.loadedLevel);
		GameCoreScene.Play(core);
		// StartWave is sent only after Play, so the wave, and with it the story shot, begins from
		// the battle state.
		core.SendMessage("StartWave");
		return core;
	}

	// The actor FSM's states (its graph is an asset): on ACTION it checks the behaviour, then walks or talks, then stops acting.
	static void Act(PlayMakerFSM actor, bool last)
	{
		// The same actionID variable is passed to every action below, so they all work on the one
		// action the FSM is performing.
		FsmInt actionID = actor.FsmVariables.GetFsmInt("actionID");
		Assert.Equal("ACTION", actor.Fsm.LastEventName);
		// CheckActorBehavior answers with either WALK or TALK, and the branch below follows
		// LastEventName.
		actor.RunAction(new CheckActorBehavior { gameObject = new FsmOwnerDefault(), actionID = actionID, walkEvent = new FsmEvent("WALK"), talkEvent = new FsmEvent("TALK") });
		if (actor.Fsm.LastEventName == "WALK") {
			actor.RunAction(new MoveActor { gameObject = GameCoreScene.Owner(actor.FsmVariables.GetFsmGameObject("root").Value),
				characterObject = GameCoreScene.Owner(actor.FsmVariables.GetFsmGameObject("script").Value), actionID = actionID, sendEvent = new FsmEvent("ARRIVED") });
			// The loop stops after 30 frames, so a move that never arrives fails the assertion
			// below instead of hanging the test.
			for (int i = 0; i < 30 && actor.ActiveStateName == "MoveActor"; i++) Engine.Frame();
			Assert.Equal("ARRIVED", actor.Fsm.LastEventName);
		}
		else {
			Assert.Equal("TALK", actor.Fsm.LastEventName);
			actor.RunAction(new TriggerDialog { actionID = actionID, sendEvent = new FsmEvent("TALKED") });
			// Three seconds give the dialog popup time to open before it is looked up.
			Engine.Run(3);
			DialogPopup dialog = (DialogPopup)Object.FindObjectOfType(typeof(DialogPopup));
			UILabel message = dialog.transform.Find("Frame/Message").GetComponent<UILabel>();
			GameObject confirm = dialog.transform.Find("Frame/ConfirmButton").gameObject;
			Assert.Equal("The mice have taken over the tower!", message.text);
			// The first confirm only advances to the second line; the event stays TALK until the
			// second confirm sends TALKED.
			confirm.SendMessage("OnClick");
			Engine.Run(3);
			Assert.Equal("Let's climb it floor by floor and win it back.", message.text);
			Assert.Equal("TALK", actor.Fsm.LastEventName);
			confirm.SendMessage("OnClick");
			Assert.Equal("TALKED", actor.Fsm.LastEventName);
		}
		// waitForNext is true for every action but the last, so the actor waits for another action
		// only when one follows.
		actor.RunAction(new StopActing { ownerObject = new FsmOwnerDefault(), scriptObject = actor.FsmVariables.GetFsmGameObject("script"), actionID = actionID, waitForNext = !last });
	}

	[Fact]
	public void AStoryWavePlaysItsShotThroughTheDialogWaitsForTheSummonItAsksAndHandsBackToTheBattle()
	{
		// Level 3 is the one whose first wave carries the story shot used here.
		StoryScene(3);
		Engine.Frame();
		PlayMakerFSM actor = GameObject.Find("Unit/Player/A01/ActorFSM(Clone)").GetComponent<PlayMakerFSM>();
		// The actor starts at x 300, and the first Act walks it to 100 (checked after it).
		Assert.Equal(300, actor.transform.parent.position.x);
		// The MP is taken before the story so the test can show it stays frozen through both
		// actions and only grows once the shot hands back.
		float mp = MPGenerator.PlayerMP;
		Act(actor, false);
		Assert.Equal(100, actor.transform.parent.position.x);
		Act(actor, true);
		Assert.Equal(mp, MPGenerator.PlayerMP);
		Engine.Run(1);
		Assert.Null(Object.FindObjectOfType(typeof(DialogPopup)));
		Assert.True(MPGenerator.PlayerMP > mp);
		// the shot's checking: it waits for the player's summon before handing back
		Engine.Run(12);
		Assert.Equal(new[] { "U01" }, GameCoreScene.Units("Enemy"));
		GameObject button = GameObject.Find("SummonControl/SummonButton2");
		GameCoreScene.Press(button);
		// The press adds Summon_03_C01 as the fourth player unit; ten seconds later wave 2's two
		// enemies follow U01.
		Assert.Equal("Summon_03_C01", GameCoreScene.Units("Player")[3]);
		Engine.Run(10);
		Assert.Equal(new[] { "U01", "Wave02_01_E01", "Wave02_02_E01" }, GameCoreScene.Units("Enemy").GetRange(0, 3));
		Assert.Empty(Engine.Exceptions);
	}

	// The Title's start button: after a short wait the game goes on to the opening or the map.
	static void StartFromTitle()
	{
		// Boot comes first so the managers exist before the Title prefab's start button is
		// clicked.
		GameCoreScene.Boot();
		GameObject title = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Menu/Title"));
		title.transform.Find("StartButton").gameObject.SendMessage("OnClick");
	}

	// The Opening scene: the scrolled story in a clipped panel under the UI root, its skip and (hidden) next buttons, the popups.
	static OpeningEventListener OpeningScene()
	{
		return ScrolledScene<OpeningEventListener>("Opening", "openingScroller");
	}

	// A scrolled story scene (the opening's or the ending's) with its listener and the scroller in the given field.
	static T ScrolledScene<T>(string name, string scrollerField) where T : MonoBehaviour
	{
		// The popup root preloads only MessagePopup, which is the popup the layout choice after
		// the opening uses.
		GameObject popupRoot = new GameObject("PopupRoot");
		popupRoot.AddComponent<PopupRoot>().preloadPopupList = new BasicPopup[] { Resources.Load<MessagePopup>("Prefabs/Popup/MessagePopup") };
		new GameObject("Camera").AddComponent<Camera>().transform.parent = popupRoot.transform;
		// The popup manager's level-loaded hook is called by hand so it picks up the root just
		// built.
		Manager.PopupManager.OnLevelWasLoaded(Application.loadedLevel);
		GameObject uiRoot = new GameObject("UI Root (2D)");
		uiRoot.AddComponent<UIRoot>().manualHeight = 1280;
		GameObject scene = new GameObject(name);
		scene.SetActive(false);
		scene.transform.parent = uiRoot.transform;
		T listener = scene.AddComponent<T>();
		GameObject next = new GameObject("NextButton"), skip = new GameObject("SkipButton"), scroller = new GameObject("Scroller");
		foreach (GameObject child in new[] { next, skip, scroller }) child.transform.parent = scene.transform;
		// The next button starts hidden; skipping the scroll is what reveals it.
		next.SetActive(false);
		GameCoreScene.Set(listener, "nextButton", next.AddComponent<UIButtonEventDispatcher>());
		GameCoreScene.Set(listener, "skipButton", skip.AddComponent<UIButtonEventDispatcher>());
		GameCoreScene.Set(listener, scrollerField, scroller.AddComponent<TweenPosition>());
		GameCoreScene.Set(listener, "clippedPanel", scene.AddComponent<UIPanel>());
		scene.SetActive(true);
		return listener;
	}

	[Fact]
	public void ANewPlayerSeesTheOpeningWhichTheSkipButtonSkipsAndItsLayoutChoiceLeadsIntoTheFirstStage()
	{
		StartFromTitle();
		GameCoreScene.ThroughLoading();
		Assert.Equal("Opening", Application.loadedLevelName);
		OpeningEventListener opening = OpeningScene();
		Engine.Frame();
		// The opening animation's event is sent by hand, because without it a skip press is
		// ignored (see SkipEarlyThenBack).
		opening.SendMessage("EnableSkip"); // the opening animation's event
		opening.transform.Find("SkipButton").gameObject.SendMessage("OnPress", true);
		// Skipping jumps the scroller straight to its end, y 2080.
		Assert.Equal(2080, opening.transform.Find("Scroller").localPosition.y);
		GameObject next = opening.transform.Find("NextButton").gameObject;
		Assert.True(next.activeSelf);
		next.SendMessage("OnClick");
		Engine.Frame();
		BasicPopup layout = Manager.PopupManager.GetPopupByType(PopupType.Message);
		// The layout popup's confirm reads Right; confirming it sets PhoneRight and saves the
		// watched-opening flag as 1.
		Assert.Equal("Right", layout.transform.Find("ConfirmButton/Label").GetComponent<UILabel>().text);
		layout.transform.Find("ConfirmButton").gameObject.SendMessage("OnClick");
		Assert.Equal(UILayout.PhoneRight, Manager.UserProfileManager.LayoutSetting);
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt(UserProfileManager.KEY_WATCHED_OPENING));
		GameCoreScene.ThroughLoading();
		Assert.Equal("InGame", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AWatchedOpeningIsNotShownAgain()
	{
		GameCoreScene.Boot();
		// With the opening marked watched, the same start button leads to Map instead of Opening.
		Manager.UserProfileManager.isWatchedOpening = true;
		StartFromTitle();
		GameCoreScene.ThroughLoading();
		Assert.Equal("Map", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	// The in-game pause button (with the Pause and Message popups the scene preloads): exit, and yes to leave the stage.
	static void LeaveThroughThePause()
	{
		// The pause and message popups are registered by hand; the pause popup's exit then asks a
		// yes or no question that the confirm answers.
		Manager.PopupManager.AddPopController(Resources.Load<PausePopup>("Prefabs/Popup/PausePopup"));
		Manager.PopupManager.AddPopController(Resources.Load<MessagePopup>("Prefabs/Popup/MessagePopup"));
		PauseButton pause = new GameObject("PauseButton").AddComponent<PauseButton>();
		Engine.Frame();
		pause.OnClick();
		Engine.Frame();
		GameCoreScene.Click(Manager.PopupManager.GetPopupByType(PopupType.Pause), "ExitButton");
		Manager.PopupManager.GetPopupByType(PopupType.Message).transform.Find("ConfirmButton").gameObject.SendMessage("OnClick");
	}

	[Fact]
	public void ANewPlayersBattleIsTheTutorialWithFirstLevelSkillsAndLeavingItMarksItPassed()
	{
		GameObject core = GameCoreScene.Start(1);
		Assert.True(Manager.UserProfileManager.ActiveTutorial);
		// In the tutorial the hero's special attack has power 70; once the tutorial is passed the
		// same call gives 120 (below).
		Assert.Equal(70, core.GetComponent<UnitManager>().SummonedHero.DoHeroSPAttack(0, 3).GetComponent<SpecialAttack>().Power);

		LeaveThroughThePause();
		// Leaving through the pause saves the passed-tutorial flag as 1 and turns the tutorial
		// off.
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt(UserProfileManager.KEY_PASSED_TUTORIAL));
		Assert.False(Manager.UserProfileManager.ActiveTutorial);
		GameCoreScene.ThroughLoading();
		Assert.Equal("Map", Application.loadedLevelName);

		core = GameCoreScene.Start(1);
		Assert.Equal(120, core.GetComponent<UnitManager>().SummonedHero.DoHeroSPAttack(0, 3).GetComponent<SpecialAttack>().Power);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ThePassedTutorialReplaysFromTheOptionsAndLeavingItGoesBackThere()
	{
		GameCoreScene.Boot();
		// A passed tutorial is not active; the options' tutorial button turns it on again for one
		// replay.
		Manager.UserProfileManager.isPassedTutorial = true;
		Assert.False(Manager.UserProfileManager.ActiveTutorial);
		Application.LoadLevel("Options");
		Engine.Frame();
		GameCoreScene.MenuSound();
		GameObject options = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Menu/OptionPanel"));
		Engine.Frame();
		options.transform.Find("TutorialButton").gameObject.SendMessage("OnClick");
		GameCoreScene.ThroughLoading();
		Assert.Equal("InGame", Application.loadedLevelName);

		GameObject core = GameCoreScene.Start(1);
		// Power 70 shows the replay runs with the tutorial's skills, and leaving it returns to
		// Options instead of Map.
		Assert.Equal(70, core.GetComponent<UnitManager>().SummonedHero.DoHeroSPAttack(0, 3).GetComponent<SpecialAttack>().Power);
		LeaveThroughThePause();
		Assert.False(Manager.UserProfileManager.ActiveTutorial);
		GameCoreScene.ThroughLoading();
		Assert.Equal("Options", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheFirstStagesHintsShowItsDialogThenPointAtTheCreaturesSummonButtonUntilTapped()
	{
		GameCoreScene.Start(1, "Hero1", "C01");
		Manager.PopupManager.AddPopController(Resources.Load<DialogPopup>("Prefabs/Popup/DialogPopup"));
		Manager.PopupManager.AddPopController(Resources.Load<HintsPopup>("Prefabs/Popup/HintsPopup"));
		Object.Instantiate(Resources.Load("Prefabs/UI/InGame/StageHints"));
		// Three seconds let StageHints open its dialog before it is looked up.
		Engine.Run(3);
		DialogPopup dialog = (DialogPopup)Object.FindObjectOfType(typeof(DialogPopup));
		Assert.Equal("Summon creatures to hold back the mice.", dialog.transform.Find("Frame/Message").GetComponent<UILabel>().text);
		dialog.transform.Find("Frame/ConfirmButton").gameObject.SendMessage("OnClick");
		Engine.Run(1);
		HintsPopup hints = (HintsPopup)Object.FindObjectOfType(typeof(HintsPopup));
		Assert.Equal("SummonButton2", hints.tapPoint.GetComponent<UIFollowTarget>().target.name);
		// The hint shows the tap point and the arrow but not the image.
		Assert.Equal(new[] { true, true, false }, new[] { hints.tapPoint.activeSelf, hints.arrowPoint.activeSelf, hints.image.activeSelf });
		hints.transform.Find("CloseButton").gameObject.SendMessage("OnClick");
		Engine.Run(1);
		Assert.Null(Object.FindObjectOfType(typeof(HintsPopup)));
		Assert.Empty(Engine.Exceptions);
	}

	// Skip pressed before the animation allows it leaves the scroll running; the back key, once allowed, skips to the next button.
	static void SkipEarlyThenBack(MonoBehaviour listener)
	{
		Transform scroller = listener.transform.Find("Scroller");
		Engine.Frame();
		// This press comes before EnableSkip, so the tween keeps running and the scroller's y
		// keeps rising over the next 0.3 seconds.
		listener.transform.Find("SkipButton").gameObject.SendMessage("OnPress", true);
		float y = scroller.localPosition.y;
		Engine.Run(0.3f);
		Assert.True(scroller.GetComponent<TweenPosition>().enabled);
		Assert.True(scroller.localPosition.y > y);
		listener.SendMessage("EnableSkip");
		// Once skipping is allowed, the back key works like the skip button: the scroller jumps to
		// 2080 and the next button appears.
		GameCoreScene.Escape();
		Assert.Equal(2080, scroller.localPosition.y);
		Assert.True(listener.transform.Find("NextButton").gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheOpeningsEarlySkipKeepsItScrollingAndTheBackKeySkipsIt()
	{
		GameCoreScene.Boot();
		SkipEarlyThenBack(OpeningScene());
	}

	[Fact]
	public void TheEndingsEarlySkipKeepsItScrollingAndTheBackKeySkipsIt()
	{
		GameCoreScene.Boot();
		SkipEarlyThenBack(ScrolledScene<EndingEventListener>("Ending", "scroller"));
	}

	[Fact]
	public void AnActionWithoutAnimationEndsThePerformanceWithoutPerformingOrCountingALoop()
	{
		StoryScene(3);
		Engine.Frame();
		PlayMakerFSM actor = GameObject.Find("Unit/Player/A01/ActorFSM(Clone)").GetComponent<PlayMakerFSM>();
		Act(actor, false);
		// loopTime is set to 2 so the test can show SetupPerform leaves it untouched when it ends
		// early.
		actor.FsmVariables.GetFsmInt("loopTime").Value = 2;
		actor.RunAction(new SetupPerform { actionID = actor.FsmVariables.GetFsmInt("actionID"), performEvent = new FsmEvent("PERFORM"), endEvent = new FsmEvent("END") });
		// With no animation for the action, SetupPerform sends END, never registers PERFORM, and
		// loopTime stays at 2.
		Assert.Equal("END", actor.Fsm.LastEventName);
		Assert.DoesNotContain("PERFORM", actor.Fsm.Events);
		Assert.Equal(2, actor.FsmVariables.GetFsmInt("loopTime").Value);
		Assert.Empty(Engine.Exceptions);
	}
}
