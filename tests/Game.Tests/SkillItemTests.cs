/*
 * Runs skills, in-game items and tower staircases in the InGame scene. Battle builds the GameCore
 * for a level with Hero1, adds skill, item and move buttons from prefabs, and wires the in-game
 * panel. It then plays the FSM's setup actions with the hero and item controls for one frame.
 * Battle fills the fields heroControl, units, skillButtons and itemButtons, so every test calls it
 * before using them. Tests press buttons with SendMessage, advance time with Engine.Run or Frame,
 * and enter FSM states and send triggers by hand. They check HP, MP, item quantities and labels,
 * cooldowns, buff components, icons and floor numbers.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SkillItemTests : GameTest
{
	/// <summary>
	/// The hero control Battle plays; tests read its cooldown timers and ValidToStartSPAttack.
	/// </summary>
	HeroControl heroControl;
	UnitManager units;
	SkillButton[] skillButtons;
	/// <summary>
	/// Keyed by each button's ItemKey; a second Battle in the same test overwrites entries that
	/// have the same key.
	/// </summary>
	Dictionary<string, SlotItemButton> itemButtons = new Dictionary<string, SlotItemButton>();

	// The InGame scene with the parts of its UI these jobs use (skill and item buttons, a move button, the staircase icon), every
	// in-game item bought `quantity` times and the player's other choices, then the GameCore FSM's states: stage, summon/skill/item
	// setup, the battle's controls.
	GameObject Battle(int level, int quantity = 1, System.Action<UserProfile> choose = null)
	{
		GameObject core = GameCoreScene.Build(level, "Hero1");
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		// The keys are copied into a list first, so the dictionary is not written while its Keys
		// are being enumerated.
		foreach (string key in new List<string>(profile.InGameItemQty.Keys)) profile.InGameItemQty[key] = quantity;
		// choose runs before the setup actions play, so changes to the chosen skills or slot items
		// are what setup reads.
		if (choose != null) choose(profile);
		Transform layout = GameObject.Find("PhoneLeft").transform;
		// Two skill buttons under SkillControl, with indices 0 and 1; the item buttons below get
		// indices 0 to 3.
		for (int i = 0; i < 2; i++) Button<SkillButton>("SkillButton", GameObject.Find("SkillControl").transform).buttonIndex = i;
		GameObject items = new GameObject("ItemControl");
		items.transform.parent = layout;
		for (int i = 0; i < 4; i++) Button<SlotItemButton>("SlotItemButton", items.transform).buttonIndex = i;
		new GameObject("MoveLeft").AddComponent<HeroControlButton>().transform.parent = GameObject.Find("MovementControl").transform;
		HeroControlButton moveRight = new GameObject("MoveRight").AddComponent<HeroControlButton>();
		// Only MoveRight sets isLeftButton, to false; MoveLeft keeps the component's own value.
		moveRight.isLeftButton = false;
		moveRight.transform.parent = GameObject.Find("MovementControl").transform;
		InGamePanel panel = Object.FindObjectOfType(typeof(InGamePanel)) as InGamePanel;
		InGameObjectCollector collector = GameObject.Find("PopupRoot").GetComponent<InGameObjectCollector>();
		collector.mainUICamera = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
		collector.ingamePanel = panel;
		panel.transform.parent = collector.mainUICamera.transform;
		GameCoreScene.Set(panel, "staircaseIconPrefab", ((GameObject)Resources.Load("Prefabs/UI/InGame/StaircaseIcon")).GetComponent<StaircaseIcon>());
		GameCoreScene.Set(panel, "staircaseIconGroupLeft", new GameObject("StaircaseLeft").transform);
		GameCoreScene.Set(panel, "staircaseIconGroupRight", new GameObject("StaircaseRight").transform);

		PlayMakerFSM fsm = core.GetComponent<PlayMakerFSM>();
		// The cooldown speed is set to 1 on the FSM variable that HeroControl then shares, so
		// cooldowns pass in plain seconds: the 10 s cooldown is ready after 10.1 s.
		fsm.FsmVariables.GetFsmFloat("skillCDSpeed").Value = 1;
		heroControl = new HeroControl { gameObject = new FsmOwnerDefault(), skillCDSpeed = fsm.FsmVariables.GetFsmFloat("skillCDSpeed") };
		GameCoreScene.Play(core, new FsmStateAction[] { new SummonSetup { UnitManagerObject = new FsmOwnerDefault() }, new SkillSetup(), new ItemSetup() },
			heroControl, new ItemControl { itemMgrObject = new FsmOwnerDefault() });
		Engine.Frame();
		Assert.Empty(Engine.Exceptions);
		units = core.GetComponent<UnitManager>();
		skillButtons = GameObject.Find("SkillControl").GetComponentsInChildren<SkillButton>();
		// Array.Sort uses SkillButton's own comparison, so skillButtons[1] is the button the
		// second-skill test uses for SP02.
		System.Array.Sort(skillButtons);
		// ItemKey is read after the setup frame, once the item buttons have their items.
		foreach (SlotItemButton button in items.GetComponentsInChildren<SlotItemButton>()) itemButtons[button.ItemKey] = button;
		return core;
	}

	static T Button<T>(string prefab, Transform parent) where T : Component
	{
		GameObject button = (GameObject)Object.Instantiate(Resources.Load("Prefabs/UI/InGame/" + prefab));
		button.transform.parent = parent;
		return button.GetComponent<T>();
	}

	Character Enemy(float x)
	{
		// Spawns an E01 at the given x, at height 80 and depth 5, and returns the Character below
		// its root.
		return units.UnitSpawn("E01", new Vector3(x, 80, 5), UnitOwner.Enemy).GetComponentInChildren<Character>();
	}

	[Fact]
	public void ASkillButtonFiresTheHerosSpecialAttackOnTheEnemiesInItsRange()
	{
		Battle(1);
		Hero hero = units.SummonedHero;
		Character enemy = Enemy(100);
		// ResistCritical 1 keeps hits from being critical, so the damage checked is exactly the
		// skill's power.
		enemy.ResistCritical = 1;
		// The enemy is put in SP01's range by sending the sight trigger by hand.
		hero.transform.Find("SP01/Sight").SendMessage("OnTriggerEnter", enemy.BodyCollider);
		// Ten seconds pass the skill's starting cooldown (see the next test: refused at start,
		// ready after 10.1 s).
		Engine.Run(10);

		skillButtons[0].SendMessage("OnClick");
		Assert.Equal("START_SPECIAL_ATTACK", hero.Fsm.Fsm.LastEventName);
		// Firing restarts the cooldown timer at 10.
		Assert.Equal(10f, heroControl.SpCoolDownTimer[0]);
		hero.Fsm.Fsm.EnterState("Special Attack", new DoSpecialAttack { gameObject = new FsmOwnerDefault() });
		Assert.Equal("SP01", hero.LastAnimationName);
		hero.SendMessage("DoSpecialMeleeDamage", 0);
		Assert.Equal(enemy.MaxHp - 70, enemy.Hp);
		// 1.1 s lets the special attack end and send its finished event.
		Engine.Run(1.1f);
		Assert.Equal("SPECIAL_ATTACK_FINISHED", hero.Fsm.Fsm.LastEventName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASkillIsRefusedWhileItCoolsDownAndReadyAgainAfterIt()
	{
		Battle(1);
		Hero hero = units.SummonedHero;
		skillButtons[0].SendMessage("OnClick");
		// At the start of battle the skill is still cooling down, so the click starts nothing.
		Assert.DoesNotContain("START_SPECIAL_ATTACK", hero.Fsm.Fsm.Events);
		Engine.Run(9.9f);
		Assert.False(heroControl.ValidToStartSPAttack(0));
		// 9.9 s is not enough and 10.1 s is; the glow then marks the button as ready.
		Engine.Run(0.2f);
		Assert.True(skillButtons[0].transform.Find("glowBG").GetComponent<UISprite>().enabled);
		skillButtons[0].SendMessage("OnClick");
		// The second click comes right after the first, so it falls in the new cooldown and only
		// one start event is sent.
		skillButtons[0].SendMessage("OnClick");
		Assert.Single(hero.Fsm.Fsm.Events, "START_SPECIAL_ATTACK");
	}

	[Fact]
	public void AnItemButtonUsesTheItemAndItsLoweredQuantityIsSavedAtTheEnd()
	{
		GameObject core = Battle(1, 2);
		float mp = MPGenerator.PlayerMP;
		SlotItemButton button = itemButtons["CI01"];
		Assert.Equal("2", button.ItemLabel.text);
		button.SendMessage("OnClick");
		// CI01 adds 50 MP, and one press takes 2 down to 1, both on the label and on the live
		// profile.
		Assert.Equal(mp + 50, MPGenerator.PlayerMP);
		Assert.Equal("1", button.ItemLabel.text);
		Assert.Equal(1, Manager.UserProfileManager.GetSelectedProfile().InGameItemQty["CI01"]);
		GameCoreScene.EndGame(core);
		Engine.Run(5);
		// After the game ends, the lowered quantity is saved as the string "1" under the config
		// key Hero1_CI01_ItemQty.
		Assert.Equal("1", Manager.UserProfileManager.GetKeyPairConfig("Hero1_CI01_ItemQty"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnItemIsRefusedAtZeroQuantityAndDuringTheItemCoolDown()
	{
		// Every item quantity starts at 0, so the first click neither spends anything nor adds MP.
		Battle(1, 0);
		float mp = MPGenerator.PlayerMP;
		itemButtons["CI01"].SendMessage("OnClick");
		Assert.Equal(mp, MPGenerator.PlayerMP);
		Assert.Equal(0, Manager.UserProfileManager.GetSelectedProfile().InGameItemQty["CI01"]);

		Manager.UserProfileManager.GetSelectedProfile().InGameItemQty["CI03"] = 1;
		Manager.UserProfileManager.GetSelectedProfile().InGameItemQty["CI01"] = 1;
		// Using CI03 starts the item cooldown, so the CI01 press right after it is refused; after
		// 3.1 s the same press spends one.
		itemButtons["CI03"].SendMessage("OnClick");
		itemButtons["CI01"].SendMessage("OnClick");
		Assert.Equal(1, Manager.UserProfileManager.GetSelectedProfile().InGameItemQty["CI01"]);
		Engine.Run(3.1f);
		itemButtons["CI01"].SendMessage("OnClick");
		Assert.Equal(0, Manager.UserProfileManager.GetSelectedProfile().InGameItemQty["CI01"]);
	}

	[Fact]
	public void AnMPPotionIsNotSpentWhileTheMPIsFull()
	{
		GameObject core = Battle(1);
		// MP is set to the generator's capacity, so an MP potion has nothing to add.
		MPGenerator.PlayerMP = (float)core.GetComponent<MPGenerator>().Capacity;
		itemButtons["CI01"].SendMessage("OnClick");
		Assert.Equal(1, Manager.UserProfileManager.GetSelectedProfile().InGameItemQty["CI01"]);
		Assert.Equal("1", itemButtons["CI01"].ItemLabel.text);
	}

	[Fact]
	public void TheRevivePotionPressedInItsSlotIsRefusedAndKeptForTheRevival()
	{
		Battle(1);
		itemButtons["RI01"].SendMessage("OnClick");
		Assert.Equal(1, Manager.UserProfileManager.GetSelectedProfile().InGameItemQty["RI01"]);
		Assert.Equal("1", itemButtons["RI01"].ItemLabel.text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheSuperArmorPotionMakesTheHeroInvincibleForItsDurationAndIsNotSpentTwiceMeanwhile()
	{
		// Two super armor potions: after the first is used, 300 damage leaves HP full.
		Battle(1, 2);
		Hero hero = units.SummonedHero;
		itemButtons["CI03"].SendMessage("OnClick");
		hero.DealDamage(300, 0, 0);
		Assert.Equal(hero.MaxHp, hero.Hp);
		Engine.Run(3.1f);
		// At 3.1 s the effect is still running, so a second press is refused and one of the two
		// potions is left.
		itemButtons["CI03"].SendMessage("OnClick");
		Assert.Equal(1, Manager.UserProfileManager.GetSelectedProfile().InGameItemQty["CI03"]);
		Engine.Run(2);
		hero.DealDamage(300, 0, 0);
		// At 5.1 s the effect has ended and damage lands again.
		Assert.True(hero.Hp < hero.MaxHp);
	}

	[Fact]
	public void TheSkillSpeedUpItemShortensTheSkillCoolDownWhileItLasts()
	{
		Battle(1);
		itemButtons["CI23_SkillSpeedUp"].SendMessage("OnClick");
		// With the item, the first skill is ready after 5.1 s instead of the 10.1 s seen without
		// it.
		Engine.Run(5.1f);
		Assert.True(heroControl.ValidToStartSPAttack(0));
		Engine.Run(5);
		// By 10.1 s the buff component has been removed from the hero.
		Assert.Null(units.SummonedHero.GetComponent<SkillCoolDownBuff>());
		skillButtons[0].SendMessage("OnClick");
		Engine.Run(5.1f);
		// Fired after the buff ends, the skill cools down at the normal rate, so 5.1 s is no
		// longer enough.
		Assert.False(heroControl.ValidToStartSPAttack(0));
	}

	[Fact]
	public void TheHeroWalksIntoTheStaircaseAndComesOutOnTheFloorAbove()
	{
		GameObject core = Battle(3);
		EnvManager env = core.GetComponent<EnvManager>();
		// Level 3 has two floors, and the hero starts on floor 0.
		Assert.Equal(2, env.NumberOfFloor);
		TowerFloor[] floors = GameObject.Find("StageBG").GetComponentsInChildren<TowerFloor>();
		Hero hero = units.SummonedHero;
		Transform root = hero.transform.parent;
		Assert.Equal(0, env.GetFloorNumberFromPositionY(root.position.y));

		// MoveLeft is held, then the Move state is entered directly on the hero's root.
		GameObject.Find("MoveLeft").SendMessage("OnPress", true);
		hero.Fsm.Fsm.EnterState("Move", new MoveCharacter { gameObject = GameCoreScene.Owner(root.gameObject), characterObject = new FsmOwnerDefault() });
		Staircase stairs = floors[0].leftStaircase;
		// Frames step until the root passes left of the entry sight, capped at 100 frames so a
		// hero that never gets there ends the loop.
		for (int i = 0; i < 100 && root.position.x > stairs.enterSight.position.x; i++) Engine.Frame();
		stairs.enterSight.SendMessage("OnTriggerEnter", hero.BodyCollider);
		Assert.Equal(1, env.GetFloorNumberFromPositionY(root.position.y));
		// The hero comes out at floor 1's right staircase, whose hero icon stays shown until the
		// hero leaves its door sight.
		Staircase exit = floors[1].RightStaircase;
		Assert.True(exit.heroIcon.icon.enabled);
		for (int i = 0; i < 100 && root.position.x > exit.doorSight.position.x; i++) Engine.Frame();
		exit.doorSight.SendMessage("OnTriggerExit", hero.BodyCollider);
		Assert.False(exit.heroIcon.icon.enabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EveryDoorThatLeadsNowhereKeepsTheHeroOnItsFloor()
	{
		// Covers levels 1 to 4; each pass builds a new battle.
		for (int level = 1; level <= 4; level++) {
			Battle(level);
			GameCoreScene.Triggers();
			Transform root = units.SummonedHero.transform.parent;
			foreach (Staircase stairs in GameObject.Find("StageBG").GetComponentsInChildren<Staircase>()) {
				// Only doors with no exit staircase are checked.
				if (stairs.exitStaircase != null) continue;
				// inward is +1 for a left door and -1 for a right one, so inward times (x - door
				// x) is the hero's distance from the door on the inside.
				float inward = stairs.isLeft ? 1 : -1;
				// Starts 100 inside the door and 30 above its height, then walks toward it.
				root.position = new Vector3(stairs.doorSight.position.x + inward * 100, stairs.doorSight.position.y + 30, 5);
				GameObject button = GameObject.Find(stairs.isLeft ? "MoveLeft" : "MoveRight");
				button.SendMessage("OnPress", true);
				units.SummonedHero.Fsm.Fsm.EnterState("Move", new MoveCharacter { gameObject = GameCoreScene.Owner(root.gameObject), characterObject = new FsmOwnerDefault() },
					new RefreshCharacterDirection { gameObject = new FsmOwnerDefault() });
				Engine.Run(1.5f);
				button.SendMessage("OnPress", false);
				// After 1.5 s of walking, the hero has stopped 50 to 52 short of the door instead
				// of passing through: from 100 it ends in the range 50 to 52.
				Assert.InRange(inward * (root.position.x - stairs.doorSight.position.x), 50, 52);
				GameObject back = GameObject.Find(stairs.isLeft ? "MoveRight" : "MoveLeft");
				back.SendMessage("OnPress", true);
				Engine.Run(0.5f);
				back.SendMessage("OnPress", false);
				// Walking back for 0.5 s takes it past 60 inside, so the hero is held only on the
				// door's side and is not stuck.
				Assert.True(inward * (root.position.x - stairs.doorSight.position.x) > 60);
			}
		}
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheFreezeSkillItemHoldsTheSkillsAndShowsTheDebuffForItsDuration()
	{
		// Slot 0 of the slot item keys is set to hold the freeze item only.
		Battle(1, 1, profile => profile.SlotItemKey[0] = new List<string> { "CI24_FreezeSkill" });
		// 10.1 s first, so the skill is off cooldown and only the freeze can hold it.
		Engine.Run(10.1f);
		itemButtons["CI24_FreezeSkill"].SendMessage("OnClick");
		Assert.True(skillButtons[0].transform.Find("debuffIcon").GetComponent<UISprite>().enabled);
		skillButtons[0].SendMessage("OnClick");
		Engine.Run(5.1f);
		Assert.False(skillButtons[0].transform.Find("debuffIcon").GetComponent<UISprite>().enabled);
		skillButtons[0].SendMessage("OnClick");
		// The click during the freeze is refused and the one after it fires, so exactly one start
		// event is sent.
		Assert.Single(units.SummonedHero.Fsm.Fsm.Events, "START_SPECIAL_ATTACK");
	}

	[Fact]
	public void AnEnemyComingDownTheStaircaseShowsItsIconUntilItDiesThere()
	{
		GameObject core = Battle(3);
		EnvManager env = core.GetComponent<EnvManager>();
		TowerFloor[] floors = GameObject.Find("StageBG").GetComponentsInChildren<TowerFloor>();
		Character enemy = Enemy(0);
		Transform root = enemy.transform.parent;
		// The enemy is placed on floor 1, 30 above that floor's background.
		root.position = new Vector3(0, env.GetStageBGPositionY(1) + 30, 5);
		enemy.Fsm.Fsm.EnterState("Move", new MoveCharacter { gameObject = GameCoreScene.Owner(root.gameObject), characterObject = new FsmOwnerDefault() });
		Staircase stairs = floors[1].RightStaircase;
		// Walks right until it passes floor 1's right entry sight, capped at 100 frames.
		for (int i = 0; i < 100 && root.position.x < stairs.enterSight.position.x; i++) Engine.Frame();
		stairs.enterSight.SendMessage("OnTriggerEnter", enemy.BodyCollider);
		Assert.Equal(0, env.GetFloorNumberFromPositionY(root.position.y));
		// Coming down lands it at floor 0's left staircase, whose icon shows the enemy sprite
		// until the enemy dies.
		StaircaseIcon icon = floors[0].leftStaircase.unitIcon;
		Assert.True(icon.icon.enabled);
		Assert.Equal(StaircaseIcon.ENEMEY_ICON_SP_NAME, icon.icon.spriteName);
		enemy.DealDamage(1000, 0, 0);
		Assert.False(icon.icon.enabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AJumperFadesOutAndComesBackOnAFloorOfTheTower()
	{
		GameObject core = Battle(3);
		EnvManager env = core.GetComponent<EnvManager>();
		Character jumper = Enemy(300);
		Transform root = jumper.transform.parent;
		// The jump moves the enemy's parent root, not the object that owns the FSM.
		jumper.Fsm.RunAction(new JumpFloor { gameObject = new FsmOwnerDefault(), root = GameCoreScene.Owner(root.gameObject), sendIdleEvent = new FsmEvent("IDLE") });
		Engine.Run(0.2f);
		// Partway through, the skeleton's alpha is below 1 as the jumper fades out.
		Assert.True(jumper.CharAnimation.skeleton.A < 1);
		Engine.Run(1);
		Assert.Equal("IDLE", jumper.Fsm.Fsm.LastEventName);
		Assert.Equal(1, jumper.CharAnimation.skeleton.A);
		Assert.InRange(root.position.x, -216, 216);
		float y = root.position.y - env.GetStageBGPositionY(env.GetFloorNumberFromPositionY(root.position.y));
		// The jumper keeps its spawn height relative to a floor: spawned at y 80 on floor 0, it
		// lands at 80 minus floor 0's background y above whichever floor's background it reaches.
		Assert.Equal(80 - env.GetStageBGPositionY(0), y, 3);
		Assert.Empty(Engine.Exceptions);

		// With the root left as the FSM owner (the default), the jump moves the owner.
		jumper.Fsm.RunAction(new JumpFloor { gameObject = new FsmOwnerDefault(), root = new FsmOwnerDefault(), sendIdleEvent = new FsmEvent("IDLE") });
		Engine.Run(1.2f);
		// Two events in all, one IDLE from each jump.
		Assert.Equal(2, jumper.Fsm.Fsm.Events.Count);
		Assert.InRange(jumper.transform.position.x, -216, 216);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheSecondSkillSplitsItsPowerOverItsTargetsAndSlowsSomeForItsDuration()
	{
		Battle(1, 1, profile => {
			// Two skill slots, with HERO1SP02 added at level 1, so the second skill button fires
			// SP02.
			profile.SpSlotLimit = 2;
			profile.SelectedSP.Add("HERO1SP02");
			profile.SPLevel["HERO1SP02"] = Manager.SpConfig.GetSpecificLevel("HERO1SP02", 1);
		});
		Hero hero = units.SummonedHero;
		List<Character> enemies = new List<Character>();
		for (int i = 0; i < 4; i++) {
			// Four enemies at x 100, 80, 60 and 40, all put in SP02's sight.
			enemies.Add(Enemy(100 - i * 20));
			enemies[i].ResistCritical = 1;
			hero.transform.Find("SP02/Sight").SendMessage("OnTriggerEnter", enemies[i].BodyCollider);
		}
		// 20 s for the second skill's cooldown to pass.
		Engine.Run(20);
		skillButtons[1].SendMessage("OnClick");
		hero.Fsm.Fsm.EnterState("Special Attack", new DoSpecialAttack { gameObject = new FsmOwnerDefault() });
		Assert.Equal("SP02", hero.LastAnimationName);
		hero.SendMessage("DoSpecialMeleeDamage", 1);
		// The power of 70 is split evenly: each of the four enemies loses 70 / 4 = 17.5.
		Assert.All(enemies, enemy => Assert.Equal(enemy.MaxHp - 70 / 4f, enemy.Hp));
		List<Character> slowed = enemies.FindAll(enemy => enemy.GetComponent<MoveSpeedBuff>() != null);
		// Some enemies are slowed but not all of them: between one and three carry the speed buff.
		Assert.InRange(slowed.Count, 1, 3);
		Assert.All(slowed, enemy => Assert.Equal(0.08f, enemy.MoveSpeed, 3));
		Engine.Run(2.1f);
		// After 2.1 s the slow has ended, and every enemy is back at 0.8, ten times the slowed
		// 0.08.
		Assert.All(enemies, enemy => Assert.Equal(0.8f, enemy.MoveSpeed));
	}

	// A staircase icon follows its door up and down only: it keeps its place across the screen.
	[Fact]
	public void AStaircaseIconFollowsItsDoorOnlyUpAndDown()
	{
		Battle(3);
		Camera.mainCamera.orthographicSize = 640;
		StaircaseIcon icon = GameObject.Find("StageBG").GetComponentsInChildren<TowerFloor>()[0].leftStaircase.unitIcon;
		// The icon is moved off its line in both x and y; after one frame, y is back at 0 while x
		// stays at 40.
		icon.transform.localPosition = new Vector3(40, 7, 0);
		Engine.Frame();
		Assert.True(icon.icon.gameObject.activeSelf);
		Assert.Equal(new Vector3(40, 0, 0), icon.transform.localPosition);
	}

	[Fact]
	public void AHerosBuffItemPressedBeforeTheHeroIsSummonedIsRefused()
	{
		// A bare GameCore with no Battle setup, so no hero has been summoned.
		GameCoreScene.Build(1, "Hero1");
		// The speed potion's definition is built here from key and value pairs; the skill speed up
		// uses the shipped CI23 definition.
		Definition speed = new Definition("SpeedPotion") { AttributeMap = Utils.Hash("affectedKey", "Speed", "affectedValue", "1.5", "affectedDuration", "5") };
		Item[] items = { new GameObject("SpeedPotion").AddComponent<SpeedPotion>(), new GameObject("SkillSpeedUp").AddComponent<SkillSpeedUp>() };
		items[0].ItemDef = speed;
		items[1].ItemDef = Manager.ItemConfig.GetDefinitionByInternalKey("CI23_SkillSpeedUp");
		// Both hero buffs refuse the press, with the event sender set to "Host".
		foreach (Item item in items) Assert.False(item.TriggerEffect(GameEventType.PlayerPressItem, Utils.Hash(ItemArgsKey.EventSender, "Host")));
	}
}
