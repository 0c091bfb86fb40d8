/*
 * Exercises the battle code through xUnit facts built on the game's own prefabs and
 * configurations. Each fact spawns units, either through Spawn or through GameCoreScene.Start and
 * UnitManager.UnitSpawn. It then calls their damage, buff, ammo and PlayMaker action code and
 * steps time with Engine.Frame and Engine.Run. States are entered by hand with Fsm.EnterState or
 * RunAction; only the walking fight lets Play pick each unit's next state from its last event.
 * Many facts end by asserting that Engine.Exceptions is empty, so an error raised inside a frame
 * fails them too.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BattleTests : GameTest
{
	// Starts the Manager (configurations from the shipped data) once and spawns a unit from its prefab as UnitManager.UnitSpawn does.
	static Character Spawn(string key, int level)
	{
		// Enemy prefabs come from the enemy resource folder and are owned by the enemy side. Most
		// facts use E01, whose level-1 maximum life of 80 the asserts build on.
		return Spawn(UnitManager.RESOURCE_ENEMY_DIR, key, UnitOwner.Enemy, level);
	}

	static Character Spawn(string dir, string key, UnitOwner owner, int level)
	{
		// Manager(Clone) is the name Instantiate gives the copy of the Manager prefab, so the find
		// keeps a second Manager from being made while one exists.
		if (GameObject.Find("Manager(Clone)") == null) Object.Instantiate(Resources.Load("Prefabs/Core/Manager"));
		Definition unitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(key);
		GameObject unit = (GameObject)Object.Instantiate(Resources.Load(dir + key, typeof(GameObject)));
		unit.name = "Summon_00_" + key;
		Character character = unit.GetComponentInChildren<Character>();
		character.SummonKey = unitDef.Key;
		// Enum.Parse ignores case here and throws if the definition's unitType names no UnitType
		// member; the string cast throws if the attribute holds another type.
		character.UnitType = (UnitType)Enum.Parse(typeof(UnitType), (string)unitDef.AttributeMap["unitType"], true);
		character.SummonName = unit.name;
		character.UnitOwner = owner;
		// ResetUnit runs before the level is set and SetupConfig is given it; SetupConfig returns
		// the character the facts then use.
		character.ResetUnit();
		character.SummonLevel = level;
		return Manager.ArmyUnitConfig.SetupConfig(unitDef, character, level);
	}

	/// <summary>
	/// Builds a buff with chance 1, so it applies every time; a later fact shows that chance 0
	/// applies nothing. Length is in seconds, with 0 and -1 as special cases.
	/// </summary>
	static BuffData Data(string id, string buffName, float value, float length)
	{
		BuffData data = new BuffData();
		data.id = id;
		data.name = buffName;
		data.chance = 1;
		data.value = value;
		data.length = length;
		return data;
	}

	[Fact]
	public void UnitTakesDamageThroughDefenseAndCriticalDiesOnceAndHealsUpToItsMaximum()
	{
		Character enemy = Spawn("E01", 1);
		int dead = 0, hits = 0;
		enemy.unitDeadEvent += sender => dead++;
		enemy.dealDamageDelegate += () => hits++;
		Assert.Equal(80, enemy.MaxHp);
		enemy.Defense = 5;

		// With defense 5, a plain hit of 20 takes 15 (80 to 65) and a critical hit of 20 takes 35
		// (65 to 30).
		enemy.DealDamage(20, 0, 0);
		Assert.Equal(65, enemy.Hp);
		enemy.DealDamage(20, 1, 0);
		Assert.Equal(30, enemy.Hp);
		// Healing stops at the maximum: 30 brings 30 to 60, while 100 stops at 80.
		enemy.HealDamage(30);
		Assert.Equal(60, enemy.Hp);
		enemy.HealDamage(100);
		Assert.Equal(80, enemy.Hp);

		// There are four DealDamage calls but three hits counted. The call on the already dead
		// unit fires no delegate, no second death event and no second DEATH FSM event.
		enemy.DealDamage(500, 0, 0);
		enemy.DealDamage(500, 0, 0);
		Assert.True(enemy.IsDead);
		Assert.Equal(0, enemy.Hp);
		Assert.Equal(1, dead);
		Assert.Equal(3, hits);
		Assert.Single(enemy.Fsm.Fsm.Events, Unit.DEATH_EVENT_NAME);
		// A dead unit cannot be healed back.
		enemy.HealDamage(50);
		Assert.Equal(0, enemy.Hp);
	}

	[Fact]
	public void ResistCriticalTakesFromTheCriticalChance()
	{
		Character enemy = Spawn("E01", 1);
		enemy.ResistCritical = 0.5f;
		// A resist of 0.5 cancels the critical chance of 0.5, so all five hits are plain: 5 × 10 =
		// 50 taken, 80 to 30.
		for (int i = 0; i < 5; i++) enemy.DealDamage(10, 0.5f, 0);
		Assert.Equal(30, enemy.Hp);
	}

	[Fact]
	public void KnockbackKnocksDownALivingUnitButNotAHeroNorTheDead()
	{
		Character enemy = Spawn("E01", 1);
		// Knockback of 200 on a living enemy raises the knockdown event. A hero takes the same hit
		// with no FSM event at all, and on a killing blow the last event is death, not knockdown.
		enemy.DealDamage(10, 0, 200);
		Assert.Equal(Unit.KNOCKDOWN_EVENT_NAME, enemy.Fsm.Fsm.LastEventName);
		Character hero = Spawn("E01", 1);
		hero.UnitType = UnitType.Hero;
		hero.DealDamage(10, 0, 200);
		Assert.Empty(hero.Fsm.Fsm.Events);
		enemy.DealDamage(100, 0, 200);
		Assert.Equal(Unit.DEATH_EVENT_NAME, enemy.Fsm.Fsm.LastEventName);
	}

	[Fact]
	public void MeleeAttackSplitsItsPowerOverTheUnitsInSight()
	{
		Character attacker = Spawn("E01", 2);
		Character first = Spawn("E01", 1), second = Spawn("E01", 1);
		GameObject sight = attacker.transform.Find("Sight").gameObject;
		// The sight trigger collects units. The second unit entering twice still counts once, as
		// the split below shows.
		sight.SendMessage("OnTriggerEnter", first.BodyCollider);
		sight.SendMessage("OnTriggerEnter", second.BodyCollider);
		sight.SendMessage("OnTriggerEnter", second.BodyCollider);
		MeleeAttack melee = attacker.GetComponent<MeleeAttack>();
		Assert.True(melee.HasTarget);

		// The level-2 attacker's power is split over the two targets: each loses 6 (80 to 74).
		// Once one has left, the whole 12 falls on the other (74 to 62), and the unit that left is
		// untouched.
		melee.DoMeleeDamage();
		Assert.Equal(74, first.Hp);
		Assert.Equal(74, second.Hp);
		sight.SendMessage("OnTriggerExit", second.BodyCollider);
		melee.DoMeleeDamage();
		Assert.Equal(62, first.Hp);
		Assert.Equal(74, second.Hp);
	}

	[Fact]
	public void AnEnemySeesTheUnitsInFrontOfItNotThoseBehindIt()
	{
		// The facts that depend on units finding each other over frames call
		// GameCoreScene.Triggers first; those that send OnTriggerEnter by hand do not.
		GameCoreScene.Triggers();
		// The Character sits on a child object, so the unit is moved through its root, the
		// transform's parent.
		Transform creature = Spawn(UnitManager.RESOURCE_ARMY_DIR, "C01", UnitOwner.Player, 1).transform.parent;
		Action[] attacks = Array.ConvertAll(new[] { "E01", "E02", "E03" }, key => Spawn(key, 1).GetComponent<Action>());
		// None of E01, E02 and E03 may target the creature at x -100, and all three must target it
		// at x 100, one frame after each move.
		creature.position = new Vector3(-100, 0, 0);
		Engine.Frame();
		Assert.All(attacks, attack => Assert.False(attack.HasTarget));
		creature.position = new Vector3(100, 0, 0);
		Engine.Frame();
		Assert.All(attacks, attack => Assert.True(attack.HasTarget));
	}

	[Fact]
	public void TheHealerHealsItsOwnSideNotTheEnemy()
	{
		GameCoreScene.Triggers();
		Character healer = Spawn(UnitManager.RESOURCE_ARMY_DIR, "C03", UnitOwner.Player, 1);
		Character creature = Spawn(UnitManager.RESOURCE_ARMY_DIR, "C01", UnitOwner.Player, 1), enemy = Spawn("E01", 1);
		// Both units start at 30 of 80 after 50 damage. One frame lets the triggers register them
		// before Heal is sent; the ally then goes to 60 and the enemy stays at 30.
		creature.transform.parent.position = new Vector3(-50, 0, 0);
		enemy.transform.parent.position = new Vector3(50, 0, 0);
		creature.DealDamage(50, 0, 0);
		enemy.DealDamage(50, 0, 0);
		Engine.Frame();
		healer.SendMessage("Heal");
		Assert.Equal(60, creature.Hp);
		Assert.Equal(30, enemy.Hp);
	}

	// The army units' FSM graph (an asset, not shipped) as PlayMaker plays it: Move (MoveCharacter, CheckTarget) until a target is
	// in sight, Attack (its clip's DoMeleeDamage event), Cooldown (CoolDownMeleeAttack, CheckTarget) back to Attack, or to Move
	// once no target is left, Death (GoToHell) on DEATH.
	static void Play(Character unit)
	{
		HutongGames.PlayMaker.Fsm fsm = unit.Fsm.Fsm;
		var self = new HutongGames.PlayMaker.FsmOwnerDefault();
		var attack = new HutongGames.PlayMaker.FsmEvent("MELEE_ATTACK");
		// A state still running is left alone. A new state is entered only once the last one has
		// ended, and the last event raised picks which.
		if (fsm.ActiveState != null) return;
		// DEATH comes before any other event. Any other event, NO_TARGETS included, falls through
		// to Move.
		if (fsm.LastEventName == Unit.DEATH_EVENT_NAME) fsm.EnterState("Death", new HutongGames.PlayMaker.Actions.GoToHell { gameObject = self });
		else if (fsm.LastEventName == "MELEE_ATTACK" || fsm.LastEventName == "COOLDOWN") {
			// The strike itself is the DoMeleeDamage message, sent when MELEE_ATTACK is seen and
			// before Cooldown is entered. COOLDOWN goes to Cooldown without striking.
			if (fsm.LastEventName == "MELEE_ATTACK") unit.SendMessage("DoMeleeDamage");
			fsm.EnterState("Cooldown", new HutongGames.PlayMaker.Actions.CoolDownMeleeAttack { gameObject = self },
				new HutongGames.PlayMaker.Actions.CheckTarget { gameObject = self, meleeAttackEvent = attack, noTargetsEvent = new HutongGames.PlayMaker.FsmEvent("NO_TARGETS") });
		}
		else fsm.EnterState("Move", new HutongGames.PlayMaker.Actions.MoveCharacter { gameObject = GameCoreScene.Owner(unit.transform.parent.gameObject), characterObject = self },
			new HutongGames.PlayMaker.Actions.CheckTarget { gameObject = self, meleeAttackEvent = attack, cooldownEvent = new HutongGames.PlayMaker.FsmEvent("COOLDOWN") });
	}

	[Fact]
	public void ACreatureWalksUpToTheEnemiesAndTheyFightUntilOneDies()
	{
		// Level 1 with Hero1 and C01 in the army. Pressing the second summon button spawns C01 as
		// Summon_02_C01 under Unit/Player.
		UnitManager units = GameCoreScene.Start(1, "Hero1", "C01").GetComponent<UnitManager>();
		GameCoreScene.Triggers();
		GameCoreScene.Press(GameObject.Find("SummonControl/SummonButton2"));
		Character creature = GameObject.Find("Unit/Player/Summon_02_C01").GetComponentInChildren<Character>();
		float start = creature.transform.position.x, walked = 0;
		Character[] fighters = { };
		// Runs up to 899 frames and stops at the first frame in which a fighter is in its Death
		// state. Fighters are collected again each frame; && binds before ||, so the portal check
		// applies only to enemy units.
		for (int frame = 1; frame < 900 && !Array.Exists(fighters, unit => unit.Fsm.ActiveStateName == "Death"); frame++) {
			fighters = Array.FindAll(GameObject.Find("Unit").GetComponentsInChildren<Character>(),
				unit => unit.UnitType == UnitType.SummonUnit || unit.UnitType == UnitType.EnemyUnit && unit != units.EnemyPortal);
			Array.ForEach(fighters, Play);
			Engine.Frame();
			// The creature walks toward falling x; after 30 frames it must have covered 80 to 120.
			if (frame == 30) walked = start - creature.transform.position.x;
		}
		Assert.InRange(walked, 80, 120);
		// Exactly one fighter dies, every fighter has been hit, and no other fighter stands to the
		// creature's right.
		Assert.Single(fighters, unit => unit.IsDead && unit.Fsm.ActiveStateName == "Death");
		Assert.All(fighters, unit => Assert.True(unit.Hp < unit.MaxHp));
		Assert.All(fighters, unit => Assert.True(unit == creature || unit.transform.position.x < creature.transform.position.x));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheBossStrikesTheHerosFloorForATenthOfEachAllysLifeOnceInItsInterval()
	{
		UnitManager units = GameCoreScene.Start(4).GetComponent<UnitManager>();
		GameCoreScene.Triggers();
		Character boss = units.UnitSpawn("E03", new Vector3(-210, 80, 10), UnitOwner.Enemy).GetComponentInChildren<Character>();
		var self = new HutongGames.PlayMaker.FsmOwnerDefault();
		var bossAction = new HutongGames.PlayMaker.FsmEvent("BOSS_ACTION");
		// In an Idle state, SECheckTarget raises BOSS_ACTION within one frame.
		boss.Fsm.Fsm.EnterState("Idle", new HutongGames.PlayMaker.Actions.SECheckTarget { gameObject = self, bossActionEvent = bossAction });
		Engine.Frame();
		Assert.Equal("BOSS_ACTION", boss.Fsm.Fsm.LastEventName);
		// Entering Floor Attack with center set moves the boss at once, before any frame runs, to
		// x 0 at the hero's floor height and z -200.
		boss.Fsm.Fsm.EnterState("Floor Attack", new HutongGames.PlayMaker.Actions.FloorAttack { gameObject = self, center = new HutongGames.PlayMaker.FsmBool { Value = true },
			LoopToUpperFloor = new HutongGames.PlayMaker.FsmBool(), sendIdleEvent = new HutongGames.PlayMaker.FsmEvent("IDLE") });
		Assert.Equal(new Vector3(0, units.SummonedHero.transform.parent.localPosition.y, -200), boss.transform.parent.localPosition);
		Engine.Frame();
		// DoFloorDamage takes a tenth of each ally's life: the hero loses 50 of its 500 and the
		// home portal drops to 900. The enemy portal is left whole.
		boss.SendMessage("DoFloorDamage");
		Assert.Equal(450, units.SummonedHero.Hp);
		Assert.Equal(900, units.HomePortal.Hp);
		Assert.Equal(units.EnemyPortal.MaxHp, units.EnemyPortal.Hp);
		// FINISHED ends the floor attack, which then sends its IDLE event.
		boss.Fsm.Fsm.Event("FINISHED");
		Assert.Equal("IDLE", boss.Fsm.Fsm.LastEventName);

		boss.Fsm.Fsm.EnterState("Cooldown", new HutongGames.PlayMaker.Actions.CoolDownBossAction { gameObject = self },
			new HutongGames.PlayMaker.Actions.SECheckTarget { gameObject = self, bossActionEvent = bossAction });
		// The cooldown waits out its interval: the boss is still IDLE after 9.8 seconds and raises
		// BOSS_ACTION by 10.1, so the interval lies between the two.
		Engine.Run(9.8f);
		Assert.Equal("IDLE", boss.Fsm.Fsm.LastEventName);
		Engine.Run(0.3f);
		Assert.Equal("BOSS_ACTION", boss.Fsm.Fsm.LastEventName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GoingToHellRaisesTheDestroyEventOnceAndRemovesTheUnitAfterItsDuration()
	{
		Character enemy = Spawn("E01", 1);
		GameObject root = enemy.transform.parent.gameObject;
		int destroyed = 0;
		enemy.unitDestroyEvent += sender => destroyed++;
		var boss = new HutongGames.PlayMaker.Actions.BossGoToHell {
			gameObject = new HutongGames.PlayMaker.FsmOwnerDefault(),
			dieInHeroFloor = new HutongGames.PlayMaker.FsmBool(), useLastStand = new HutongGames.PlayMaker.FsmBool { Value = true },
			deadDuration = new HutongGames.PlayMaker.FsmFloat { Value = 2 } };
		// BossGoToHell runs first, with a last stand and a dead duration of 2; the timing below
		// shows the root outliving death by that long.
		enemy.Fsm.RunAction(boss);
		enemy.GoToHell();
		Assert.Equal(1, destroyed);
		Assert.True(enemy.IsDead);
		Engine.Run(1.5f);
		// Unity's == reports a destroyed object as null. The root is still there at 1.5 seconds
		// and gone by 2.1.
		Assert.True(root != null);
		Engine.Run(0.6f);
		Assert.True(root == null);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BuffAppliesStacksAndEndsAfterItsLength()
	{
		Character enemy = Spawn("E01", 1);
		// Different ids stack: Armor 10 for 1 second plus Shield 5 for 2 seconds gives defense 15.
		// A hit of 20 then takes only 5 (80 to 75).
		BuffManager.AddBuff(Data("Armor", "DefenseBuff", 10, 1), enemy);
		Assert.Equal(10, enemy.Defense);
		BuffManager.AddBuff(Data("Shield", "DefenseBuff", 5, 2), enemy);
		Assert.Equal(15, enemy.Defense);
		enemy.DealDamage(20);
		Assert.Equal(75, enemy.Hp);

		// Each buff ends after its own length: Armor by 1.1 seconds, leaving 5, and Shield by 2.1,
		// leaving 0. The DefenseBuff component itself is gone one frame later.
		Engine.Run(1.1f);
		Assert.Equal(5, enemy.Defense);
		Engine.Run(1);
		Assert.Equal(0, enemy.Defense);
		Engine.Frame();
		Assert.Null(enemy.GetComponent<DefenseBuff>());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheSameBuffIdRefreshesWhileAStackAddsItsValue()
	{
		Character enemy = Spawn("E01", 1);
		BuffManager.AddBuff(Data("Armor", "DefenseBuff", 10, 1), enemy);
		Engine.Run(0.5f);
		// The same id at 0.5 seconds refreshes instead of adding, so defense stays 10. At 1.2
		// seconds, past the first one's end, the buff is still there.
		BuffManager.AddBuff(Data("Armor", "DefenseBuff", 10, 1), enemy);
		Assert.Equal(10, enemy.Defense);
		Engine.Run(0.7f);
		Assert.Equal(10, enemy.Defense);

		// AddStack adds its value (10 + 4 = 14). After 1.1 more seconds, 2.3 in all, both the
		// refreshed buff and the stack have ended.
		enemy.GetComponent<DefenseBuff>().AddStack(Data("Armor", "DefenseBuff", 4, 1));
		Assert.Equal(14, enemy.Defense);
		Engine.Run(1.1f);
		Assert.Equal(0, enemy.Defense);
	}

	[Fact]
	public void InvincibleBuffBlocksDamageAndShowsItsEffectUntilItEnds()
	{
		Character enemy = Spawn("E01", 1);
		// With INVINCIBLE_ARMOR as its value, the buff blocks even a critical hit of 5000. Its
		// effect prefab is placed as the first child of the unit's Top anchor.
		BuffData armor = Data("Armor", "InvincibleBuff", InvincibleBuff.INVINCIBLE_ARMOR, 1);
		armor.visualEffectName = "Invulnerable";
		armor.visualEffectAnchor = "Top";
		BuffManager.AddBuff(armor, enemy);
		enemy.DealDamage(5000, 1, 0);
		Assert.Equal(80, enemy.Hp);
		GameObject effect = enemy.transform.Find("Top").GetChild(0).gameObject;
		Assert.Equal("Invulnerable(Clone)", effect.name);

		// When the buff ends, its effect is destroyed and damage lands again: 5 takes the unit
		// from 80 to 75.
		Engine.Run(1.1f);
		Assert.True(effect == null);
		enemy.DealDamage(5);
		Assert.Equal(75, enemy.Hp);
	}

	[Fact]
	public void ABuffOfLengthZeroAppliesOnceAndOneOfMinusOneLastsUntilRemoved()
	{
		Character enemy = Spawn("E01", 1);
		// A MaxHpBuff of length 0 raises the maximum to 100 just long enough to heal to 100. One
		// frame later it is undone, and life is cut back to the maximum of 80.
		BuffManager.AddBuff(Data("Growth", "MaxHpBuff", 20, 0), enemy);
		enemy.HealDamage(20);
		Assert.Equal(100, enemy.Hp);
		Engine.Frame();
		Assert.Equal(80, enemy.MaxHp);
		Assert.Equal(80, enemy.Hp);

		// Chance 0 never applies, so no DefenseBuff component appears. A buff of length -1 is
		// still in force after 5 seconds and ends only with RemoveAllBuff, whose component goes on
		// the next frame.
		BuffData never = Data("Never", "DefenseBuff", 10, -1);
		never.chance = 0;
		BuffManager.AddBuff(never, enemy);
		Assert.Null(enemy.GetComponent<DefenseBuff>());
		BuffManager.AddBuff(Data("Forever", "DefenseBuff", 10, -1), enemy);
		Engine.Run(5);
		Assert.Equal(10, enemy.Defense);
		BuffManager.RemoveAllBuff(enemy);
		Engine.Frame();
		Assert.Equal(0, enemy.Defense);
		Assert.Null(enemy.GetComponent<DefenseBuff>());
	}

	[Fact]
	public void CurrentHpBuffHurtsEverySecondOfItsLength()
	{
		Character enemy = Spawn("E01", 1);
		enemy.Defense = 2;
		// Poison of -10 over 3.5 seconds, against defense 2, has cost 24 life by the 5-second mark
		// (80 to 56), and the buff is gone by then.
		BuffManager.AddBuff(Data("Poison", "CurrentHpBuff", -10, 3.5f), enemy);
		Engine.Run(5);
		Assert.Equal(56, enemy.Hp);
		Assert.Null(enemy.GetComponent<CurrentHpBuff>());
	}

	[Fact]
	public void AHeroTakesNoDamageDuringItsSpecialAttackAndReportsItsLife()
	{
		// Hero1 at level 1 has 500 life: 100 damage leaves 400, and updateHPDelegate reports a
		// ratio of 0.8.
		Hero hero = (Hero)Spawn(UnitManager.RESOURCE_ARMY_DIR, "Hero1", UnitOwner.Player, 1);
		float reported = -1;
		hero.updateHPDelegate = (ratio, regen) => reported = ratio;
		hero.DealDamage(100, 0, 0);
		Assert.Equal(400, hero.Hp);
		Assert.Equal(0.8f, reported);
		// While in a state named Special Attack, the hero takes no damage.
		hero.Fsm.Fsm.EnterState("Special Attack", new HutongGames.PlayMaker.Actions.CoolDownMeleeAttack { gameObject = new HutongGames.PlayMaker.FsmOwnerDefault() });
		hero.DealDamage(100, 0, 0);
		Assert.Equal(400, hero.Hp);
	}

	[Fact]
	public void TheHeroPicksACoinThatCountsItsValueOnce()
	{
		Character hero = Spawn(UnitManager.RESOURCE_ARMY_DIR, "Hero1", UnitOwner.Player, 1);
		// The drop manager sits on a GameCore object and is disabled, so its Update does not run.
		// It still loads the coin from the Coins prefab and item definition and counts what is
		// picked up.
		DropItemsManager drops = new GameObject("GameCore").AddComponent<DropItemsManager>();
		drops.enabled = false;
		GameObject source = (GameObject)Resources.Load("Prefabs/Item/Coins", typeof(GameObject));
		Coins coin = drops.LoadItemResource(source, Manager.ItemConfig.GetDefinitionByInternalKey("Coins")).GetComponent<Coins>();
		Character enemy = Spawn("E01", 1);
		// An enemy touching the coin collects nothing.
		coin.OnTriggerEnter(enemy.BodyCollider);
		Assert.Equal(0, drops.CollectedCoins);

		// The hero collects the coin's value of 10. The coin's collider is turned off so it cannot
		// be picked up again, and its FSM gets Item/HERO_PICKED.
		coin.OnTriggerEnter(hero.BodyCollider);
		Assert.Equal(10, drops.CollectedCoins);
		Assert.False(coin.collider.enabled);
		Assert.Equal("Item/HERO_PICKED", coin.GetComponent<PlayMakerFSM>().Fsm.LastEventName);
	}

	[Fact]
	public void ASummonerCastsOnceAtEachMarkerItReaches()
	{
		Character summoner = Spawn("E01", 1);
		summoner.gameObject.AddComponent<SummoningSpell>();
		var check = new HutongGames.PlayMaker.Actions.CheckMarker {
			gameObject = new HutongGames.PlayMaker.FsmOwnerDefault(), summoningEvent = new HutongGames.PlayMaker.FsmEvent("SUMMON") };
		// HandleFixedUpdate makes PlayMaker call the fixed-update work of CheckMarker.
		summoner.Fsm.Fsm.HandleFixedUpdate = true;
		summoner.Fsm.RunAction(check);
		// With no marker entered, no event is raised.
		Engine.Frame();
		Assert.Empty(summoner.Fsm.Fsm.Events);

		GameObject marker = new GameObject("Marker");
		marker.AddComponent<Marker>();
		BoxCollider area = marker.AddComponent<BoxCollider>();
		summoner.SendMessage("OnTriggerEnter", area);
		Engine.Frame();
		Assert.Equal("SUMMON", summoner.Fsm.Fsm.LastEventName);
		// Leaving and entering the same marker again does not cast a second time: there is still
		// only one SUMMON.
		summoner.SendMessage("OnTriggerExit", area);
		summoner.SendMessage("OnTriggerEnter", area);
		summoner.Fsm.RunAction(check);
		Engine.Frame();
		Assert.Single(summoner.Fsm.Fsm.Events, "SUMMON");
	}

	[Fact]
	public void AFakeHeroStepsBackWhileItsVisionSeesAUnitOnItsRight()
	{
		Character fake = Spawn("E01", 1);
		// A GameCore with an EnvManager is set up before the check; the EnvManager is disabled, so
		// its Update does not run.
		new GameObject("GameCore").AddComponent<EnvManager>().enabled = false;
		GameObject eyes = new GameObject("Vision");
		eyes.transform.parent = fake.transform;
		eyes.AddComponent<Vision>();
		// The fake hero stands at x -100, the left unit at -300 and the right unit at 200.
		fake.transform.parent.position = new Vector3(-100, 0, 0);
		var owner = new HutongGames.PlayMaker.FsmOwnerDefault();
		var check = new HutongGames.PlayMaker.Actions.CheckFakeHeroTarget {
			root = new HutongGames.PlayMaker.FsmOwnerDefault { OwnerOption = HutongGames.PlayMaker.OwnerDefaultOption.SpecifyGameObject,
				GameObject = new HutongGames.PlayMaker.FsmGameObject { Value = fake.transform.parent.gameObject } },
			gameObject = owner,
			visionObject = new HutongGames.PlayMaker.FsmOwnerDefault { OwnerOption = HutongGames.PlayMaker.OwnerDefaultOption.SpecifyGameObject,
				GameObject = new HutongGames.PlayMaker.FsmGameObject { Value = eyes } },
			goForwardEvent = new HutongGames.PlayMaker.FsmEvent("GO_FORWARD"), goBackwardEvent = new HutongGames.PlayMaker.FsmEvent("GO_BACKWARD") };
		fake.Fsm.Fsm.HandleFixedUpdate = true;
		Character left = Spawn("E01", 1), right = Spawn("E01", 1);
		left.transform.parent.position = new Vector3(-300, 0, 0);
		right.transform.parent.position = new Vector3(200, 0, 0);

		// Vision holding only the left unit gives GO_FORWARD; once the right unit is seen too, the
		// check gives GO_BACKWARD.
		eyes.SendMessage("OnTriggerEnter", left.BodyCollider);
		fake.Fsm.RunAction(check);
		Engine.Frame();
		Assert.Equal("GO_FORWARD", fake.Fsm.Fsm.LastEventName);
		eyes.SendMessage("OnTriggerEnter", right.BodyCollider);
		fake.Fsm.RunAction(check);
		Engine.Frame();
		Assert.Equal("GO_BACKWARD", fake.Fsm.Fsm.LastEventName);
	}

	[Fact]
	public void DrainingEffectTailsFlyFromTheHomePortalToTheDrainerOneAfterAnother()
	{
		// A second E01 plays the home portal. UnitManager and MPGenerator are disabled, so only
		// their fields and presence matter.
		Character drainer = Spawn("E01", 1), portal = Spawn("E01", 1);
		GameObject core = new GameObject("GameCore");
		UnitManager units = core.AddComponent<UnitManager>();
		units.enabled = false;
		units.HomePortal = portal;
		core.AddComponent<MPGenerator>().enabled = false;
		portal.transform.parent.position = new Vector3(300, 0, 0);
		drainer.transform.parent.position = new Vector3(-300, 100, 0);
		var owner = new HutongGames.PlayMaker.FsmOwnerDefault { OwnerOption = HutongGames.PlayMaker.OwnerDefaultOption.SpecifyGameObject,
			GameObject = new HutongGames.PlayMaker.FsmGameObject { Value = drainer.gameObject } };
		// DrainMP with isEffect spawns three tails at the portal (x 300) that fly to the drainer
		// (x -300).
		drainer.Fsm.RunAction(new HutongGames.PlayMaker.Actions.DrainMP { gameObject = owner,
			isEffect = new HutongGames.PlayMaker.FsmBool { Value = true }, effectPrefab = (GameObject)Resources.Load("Prefabs/Effects/MPTail") });

		TailTargetEffect[] tails = (TailTargetEffect[])Object.FindObjectsOfType(typeof(TailTargetEffect));
		Assert.Equal(3, tails.Length);
		Engine.Run(0.4f);
		float[] xs = Array.ConvertAll(tails, tail => tail.transform.position.x);
		Array.Sort(xs);
		// After 0.4 seconds the sorted x positions show one tail past 60, one in flight and one
		// still at 300, so the tails leave one after another. By 1 second all are gone.
		Assert.True(xs[0] < 60 && xs[1] < 300 && xs[2] == 300);
		Engine.Run(0.6f);
		Assert.Empty(Object.FindObjectsOfType(typeof(TailTargetEffect)));

		// The drainer left as the FSM's owner (the action's default) draws the tails to itself too.
		drainer.Fsm.RunAction(new HutongGames.PlayMaker.Actions.DrainMP { gameObject = new HutongGames.PlayMaker.FsmOwnerDefault(),
			isEffect = new HutongGames.PlayMaker.FsmBool { Value = true }, effectPrefab = (GameObject)Resources.Load("Prefabs/Effects/MPTail") });
		tails = (TailTargetEffect[])Object.FindObjectsOfType(typeof(TailTargetEffect));
		Assert.Equal(3, tails.Length);
		// The target is the drainer root's x of -300, and 50 above its y of 100.
		Assert.All(tails, tail => Assert.Equal(new Vector3(-300, 150, 0), tail.TargetPosition));
	}

	// The attack state plays the clip of the current combo ("Attack" + "01"); leaving the state with stopOnExit stops it.
	[Fact]
	public void LeavingAnAttackStateStopsTheComboClipItPlays()
	{
		// Both a melee attacker (E01) and a ranged attacker (E02) are checked, each with the play
		// action matching its Action component.
		foreach (Character attacker in new[] { Spawn("E01", 1), Spawn("E02", 1) }) {
			exSpriteAnimation sprite = attacker.gameObject.AddComponent<exSpriteAnimation>();
			foreach (string clip in new[] { "Attack00", "Attack01" }) sprite.animations.Add(new exSpriteAnimClip { name = clip, length = 2 });
			Action attack = attacker.GetComponent<Action>();
			// With two combos, one AccumulateCombo makes the current combo 1, so the clip is
			// Attack01. Clips of length 2 do not end within the single frame.
			attack.numberOfCombo = 2;
			attack.AccumulateCombo();
			var animName = new HutongGames.PlayMaker.FsmString { Value = "Attack" };
			if (attack is MeleeAttack)
				attacker.Fsm.RunAction(new HutongGames.PlayMaker.Actions.PlayMeleeAttackAnimation { gameObject = new HutongGames.PlayMaker.FsmOwnerDefault(), animName = animName, stopOnExit = true });
			else
				attacker.Fsm.RunAction(new HutongGames.PlayMaker.Actions.PlayRangedAttackAnimation { gameObject = new HutongGames.PlayMaker.FsmOwnerDefault(), animName = animName, stopOnExit = true });
			Engine.Frame();
			Assert.True(sprite.IsPlaying("Attack01"));
			// Killing the unit makes it leave the attack state, and stopOnExit stops the clip.
			// IsPlaying(null) asks whether any clip plays.
			attacker.DealDamage(1000);
			Assert.False(sprite.IsPlaying(null));
		}
	}

	// A state that hides the unit (reset on exit) shows it again when the unit leaves it.
	[Fact]
	public void AUnitHiddenByAStateShowsAgainWhenItLeavesTheState()
	{
		Character enemy = Spawn("E01", 1);
		var self = new HutongGames.PlayMaker.FsmOwnerDefault();
		// SetUnitVisibility hides the unit with reset on exit. Killing it with 1000 damage makes
		// it leave the state, which shows it again.
		enemy.Fsm.Fsm.EnterState("Hidden", new HutongGames.PlayMaker.Actions.SetUnitVisibility { gameObject = self, visible = false, resetOnExit = true },
			new HutongGames.PlayMaker.Actions.CoolDownMeleeAttack { gameObject = self });
		Engine.Frame();
		Assert.False(enemy.IsVisible);
		enemy.DealDamage(1000);
		Assert.True(enemy.IsVisible);
	}

	[Fact]
	public void ADeadUnitSendsItsDieEventWhenTheDeathAnimationEnds()
	{
		Character enemy = Spawn("E01", 1);
		enemy.DealDamage(1000);
		// The Die clip is started on the unit's animation by hand. WaitToDie raises DIE only once
		// that clip has ended, somewhere between 0.5 and 1.1 seconds.
		enemy.CharAnimation.state.SetAnimation("Die", false);
		enemy.Fsm.RunAction(new HutongGames.PlayMaker.Actions.WaitToDie { gameObject = new HutongGames.PlayMaker.FsmOwnerDefault(), dieEvent = new HutongGames.PlayMaker.FsmEvent("DIE") });
		Engine.Run(0.5f);
		Assert.NotEqual("DIE", enemy.Fsm.Fsm.LastEventName);
		Engine.Run(0.6f);
		Assert.Equal("DIE", enemy.Fsm.Fsm.LastEventName);
	}

	[Fact]
	public void TheHealerHealsALivingAllyPastADeadOneAndCoolsDownInItsCooldownState()
	{
		GameCoreScene.Triggers();
		Character healer = Spawn(UnitManager.RESOURCE_ARMY_DIR, "C03", UnitOwner.Player, 1);
		Character dead = Spawn(UnitManager.RESOURCE_ARMY_DIR, "C01", UnitOwner.Player, 1), hurt = Spawn(UnitManager.RESOURCE_ARMY_DIR, "C01", UnitOwner.Player, 1);
		dead.transform.parent.position = new Vector3(-50, 0, 0);
		hurt.transform.parent.position = new Vector3(-60, 0, 0);
		// The dead ally, killed by 500, is passed over, and the heal reaches the hurt one,
		// bringing it from 30 to 60.
		dead.DealDamage(500, 0, 0);
		hurt.DealDamage(50, 0, 0);
		Engine.Frame();
		healer.SendMessage("Heal");
		Assert.Equal(60, hurt.Hp);

		HealingSpell spell = healer.GetComponent<HealingSpell>();
		// Healing leaves the spell unable to attack; CoolDownHealingSpell in a Cooldown state
		// makes it ready again within 2.1 seconds.
		Assert.False(spell.CanAttack);
		healer.Fsm.Fsm.EnterState("Cooldown", new HutongGames.PlayMaker.Actions.CoolDownHealingSpell { gameObject = new HutongGames.PlayMaker.FsmOwnerDefault() });
		Engine.Run(2.1f);
		Assert.True(spell.CanAttack);
	}

	// An ammo prefab's parts (not shipped): its rigidbody, its box and the ammo with these serialized fields, awoken as the game's Instantiate does.
	static T Ammo<T>(params object[] fields) where T : Ammo
	{
		GameObject ammo = new GameObject(typeof(T).Name);
		// Unity does not call Awake on components added to an inactive object until that object is
		// activated. The fields are therefore set first, and the ammo wakes up with them.
		ammo.SetActive(false);
		ammo.AddComponent<Rigidbody>();
		ammo.AddComponent<BoxCollider>().isTrigger = true;
		T component = ammo.AddComponent<T>();
		// The fields alternate name and value; an odd count throws on reading the last value.
		for (int i = 0; i < fields.Length; i += 2) GameCoreScene.Set(component, (string)fields[i], fields[i + 1]);
		ammo.SetActive(true);
		return component;
	}

	[Fact]
	public void TheMindControlSpellHurtsEachEnemyInItOnceAndNoAlly()
	{
		UnitManager units = GameCoreScene.Start(1).GetComponent<UnitManager>();
		Character ally = units.UnitSpawn("C01", new Vector3(-100, 0, 0), UnitOwner.Player).GetComponentInChildren<Character>();
		Character first = units.UnitSpawn("E01", new Vector3(-120, 0, 0), UnitOwner.Enemy).GetComponentInChildren<Character>();
		Character second = units.UnitSpawn("E01", new Vector3(-140, 0, 0), UnitOwner.Enemy).GetComponentInChildren<Character>();
		tk2dAnimatedSprite animation = new GameObject("Animation").AddComponent<tk2dAnimatedSprite>();
		// The spell's default animation is a tk2dAnimatedSprite whose event delegate the fact
		// calls by hand.
		MindControlSpell spell = Ammo<MindControlSpell>("defaultAnimation", animation);
		spell.SpecialKeyConfig = new System.Collections.Generic.Dictionary<string, string> { { "summonPool", "C01" }, { "summonHpLimit", "40" }, { "chance", "0" } };
		spell.AttackPower = 1;
		// The fact calls animationEventDelegate below, so the spell must have set it by the end of
		// this frame.
		Engine.Frame();
		// The first enemy enters twice and the ally enters once.
		foreach (Character unit in new[] { ally, first, first, second }) spell.SendMessage("OnTriggerEnter", unit.BodyCollider);

		// A DoDamage frame event hurts each enemy inside the spell once, by 20 each at AttackPower
		// 1, and leaves the ally whole.
		animation.animationEventDelegate(animation, null, new tk2dSpriteAnimationFrame { eventInfo = "DoDamage" }, 0);
		Assert.Equal(ally.MaxHp, ally.Hp);
		Assert.Equal(first.MaxHp - 20, first.Hp);
		Assert.Equal(second.MaxHp - 20, second.Hp);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ARockRollsAcrossTheStageFromItsOwnSideOnTheFirstFloorToo()
	{
		GameCoreScene.Start(1);
		// An enemy rock and a player rock (flying Right) at speed 1120. After one frame they start
		// near opposite edges, x -560 to -500 and 500 to 560. Half a second later each has rolled
		// about 560 and is near the centre.
		Rock rock = Ammo<Rock>("speed", 1120f), playerRock = Ammo<Rock>("speed", 1120f);
		playerRock.FlyingDirection = Character.Direction.Right;
		Engine.Frame();
		Assert.InRange(rock.transform.position.x, -560, -500);
		Assert.InRange(playerRock.transform.position.x, 500, 560);
		Engine.Run(0.5f);
		Assert.InRange(rock.transform.position.x, -50, 50);
		Assert.InRange(playerRock.transform.position.x, -50, 50);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AWaveRunsItsDistanceFromTheFrontEnemyWhereverThatIsOnEitherSide()
	{
		GameCoreScene.Start(1);
		foreach (Character.Direction direction in new[] { Character.Direction.None, Character.Direction.Right }) {
			GameObject sprite = new GameObject("WaveSprite");
			sprite.AddComponent<MeshRenderer>();
			Wave wave = Ammo<Wave>("orgSprite", sprite.AddComponent<tk2dAnimatedSprite>(), "moveOffsetX", 50f);
			wave.distance = new Vector2(200, 0);
			wave.FlyingDirection = direction;
			Engine.Frame();
			Assert.NotEqual(0, wave.transform.position.x);
			int steps = 0;
			// A distance of 200 in steps of moveOffsetX 50 takes 4 rounds of MoveWave then
			// NextWave, in either direction. The cap of 100 ends the loop if the wave never stops.
			for (; wave.IsFlying && steps < 100; steps++) {
				wave.MoveWave();
				wave.NextWave();
			}
			Assert.Equal(4, steps);
		}
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AMissileCarrierDropsItsMissilesOverTheScreenWhereTheCameraHasScrolled()
	{
		GameCoreScene.Start(1);
		// The camera is scrolled to x 1000; the carrier's five missiles must fall within half a
		// screen width of it.
		Camera.main.transform.position = new Vector3(1000, 0, -10);
		Ammo<MissileCarrier>("bullet", Ammo<DropMissle>().gameObject);
		Engine.Frame();
		// The template missile keeps its own name, so only the copies named DropMissle(Clone) are
		// counted.
		DropMissle[] missiles = Array.FindAll(Object.FindObjectsOfType<DropMissle>(), missile => missile.name == "DropMissle(Clone)");
		Assert.Equal(5, missiles.Length);
		Assert.All(missiles, missile => Assert.InRange(missile.transform.position.x, 1000 - Screen.width / 2, 1000 + Screen.width / 2));
	}

	[Fact]
	public void ABombThatSpendsItsPowerOnItsSingleTargetExplodesOnce()
	{
		Character enemy = Spawn("E01", 1);
		Bomb bomb = Ammo<Bomb>("costDamage", true, "explosionPrefab", new GameObject("Boom"));
		bomb.transform.position = new Vector3(0, 100, 0);
		bomb.AttackPower = 10;
		Engine.Frame();
		// With costDamage, the bomb spends AttackPower 10 on E01, taking it from 80 to 70. A
		// single Boom(Clone) shows it exploded only once.
		bomb.SendMessage("OnTriggerEnter", enemy.BodyCollider);
		Engine.Frame();
		Assert.Equal(70, enemy.Hp);
		Assert.Single(Object.FindObjectsOfType<Transform>(), boom => boom.name == "Boom(Clone)");
		Assert.Empty(Engine.Exceptions);
	}
}
