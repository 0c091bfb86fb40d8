using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class InGameTests : GameTest
{
	[Fact]
	public void TheStageSetsBothSidesAndSpawnsEachEnemyWaveAfterItsInterval()
	{
		GameObject core = GameCoreScene.Start(1);
		UnitManager units = core.GetComponent<UnitManager>();
		Assert.Equal(new[] { "PortalA", "Hero_Hero1" }, GameCoreScene.Units("Player"));
		Assert.Equal("Hero1", units.SummonedHero.HeroKey);
		Assert.Equal(new[] { "U01" }, GameCoreScene.Units("Enemy"));
		Assert.Equal(1000, units.EnemyPortal.MaxHp);

		Engine.Run(3.2f);
		Assert.Equal(new[] { "U01", "Wave01_01_E01", "Wave01_02_E01", "Wave01_03_E01" }, GameCoreScene.Units("Enemy"));
		Assert.All(units.UnitCounter.EnemySpawnList.Values, enemy => Assert.True(enemy.transform.position.x < -200));
		Engine.Run(14.5f);
		Assert.Equal(4, GameCoreScene.Units("Enemy").Count);
		Engine.Run(5);
		Assert.Equal(new[] { "Wave02_01_E01", "Wave02_02_E01", "Wave02_03_E02", "Wave02_04_E02" }, GameCoreScene.Units("Enemy").GetRange(4, 4));
		Assert.True(core.GetComponent<WaveResolver>().IsFinishWave);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WaveUnitsComeAtTheirLevelAndACriticalWaveWaitsForAClearedField()
	{
		GameCoreScene.Start(2);
		Engine.Run(3.2f);
		Character first = GameObject.Find("Unit/Enemy/Wave01_01_E01").GetComponentInChildren<Character>();
		Assert.Equal(120, first.MaxHp);
		Assert.Equal(2, first.SummonLevel);
		Engine.Run(20);
		Assert.Equal(4, GameCoreScene.Units("Enemy").Count);

		GameCoreScene.Kill(first);
		GameCoreScene.Kill(GameObject.Find("Unit/Enemy/Wave01_02_E01").GetComponentInChildren<Character>());
		Assert.Equal("", GameObject.Find("InGamePanel/MessageLabel").GetComponent<UILabel>().text);
		GameCoreScene.Kill(GameObject.Find("Unit/Enemy/Wave01_03_E01").GetComponentInChildren<Character>());
		Assert.Equal("Here they come!", GameObject.Find("InGamePanel/MessageLabel").GetComponent<UILabel>().text);
		Engine.Run(1.5f);
		Assert.Equal(new[] { "U01" }, GameCoreScene.Units("Enemy"));
		Engine.Run(1.5f);
		Assert.Equal(new[] { "U01", "Wave02_01_E02" }, GameCoreScene.Units("Enemy"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ADefenceUnitThePlayerUnlockedStandsAtItsSpawnPositionWithItsLevel()
	{
		GameCoreScene.Boot();
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.AllArmyLevel["D01"] = Manager.EnvUnitConfig.GetSpecificLevel("D01", 2);
		profile.SaveUserProfile();
		GameCoreScene.Start(1);
		Character tower = GameObject.Find("Unit/Player/Summon_02_D01").GetComponentInChildren<Character>();
		Assert.Equal(400, tower.MaxHp);
		Assert.Equal(200, tower.transform.position.x);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MPGrowsToItsCapacityAndASummonSpendsItOnTheCreature()
	{
		GameCoreScene.Start(1, "Hero1", "C01");
		GameObject button = GameObject.Find("SummonControl/SummonButton2");
		Engine.Run(2);
		Assert.InRange(MPGenerator.PlayerMP, 60, 61);

		GameCoreScene.Press(button);
		Assert.InRange(MPGenerator.PlayerMP, 30, 31);
		Character creature = GameObject.Find("Unit/Player/Summon_02_C01").GetComponentInChildren<Character>();
		Assert.Equal(UnitOwner.Player, creature.UnitOwner);
		Assert.Equal(100, creature.MaxHp);
		Assert.True(creature.transform.position.x > 200);
		Engine.Run(20);
		Assert.Equal(100, MPGenerator.PlayerMP);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASummonWaitsForItsCoolDown()
	{
		GameCoreScene.Start(1, "Hero1", "C01");
		GameObject button = GameObject.Find("SummonControl/SummonButton2");
		GameCoreScene.Press(button);
		Engine.Run(2.6f);
		Assert.True(MPGenerator.PlayerMP > 30);
		GameCoreScene.Press(button);
		Assert.Equal(3, GameCoreScene.Units("Player").Count);
		Engine.Run(0.5f);
		GameCoreScene.Press(button);
		Assert.Equal(4, GameCoreScene.Units("Player").Count);
	}

	[Fact]
	public void UpgradingTheMPLevelSpendsMPSoASummonWaitsUntilItRegrows()
	{
		GameObject core = GameCoreScene.Start(1, "Hero1", "C01");
		MPGenerator mp = core.GetComponent<MPGenerator>();
		GameObject.Find("MPButton").SendMessage("OnClick");
		Assert.Equal(1, mp.CurrentMPLevel);
		Assert.Equal(7, mp.GenMPRate);
		Assert.InRange(MPGenerator.PlayerMP, 10, 11);
		Assert.Equal("Lv 2", GameObject.Find("MPButton/mpLvText").GetComponent<UILabel>().text);
		GameObject.Find("MPButton").SendMessage("OnClick");
		Assert.Equal(1, mp.CurrentMPLevel);

		GameObject button = GameObject.Find("SummonControl/SummonButton2");
		GameCoreScene.Press(button);
		Assert.Equal(2, GameCoreScene.Units("Player").Count);
		Engine.Run(3);
		GameCoreScene.Press(button);
		Assert.Equal(3, GameCoreScene.Units("Player").Count);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnAssistantHeroTakesAFullerMPBarAndComesOnceAtATime()
	{
		GameCoreScene.Boot();
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.AllAutoHeroLevel["B02"] = Manager.ArmyUnitConfig.GetSpecificLevel("B02", 1);
		profile.SaveUserProfile();
		GameCoreScene.Start(1);
		GameObject button = GameObject.Find("SummonControl/SummonButton0");
		Engine.Run(10);
		GameCoreScene.Press(button);
		Assert.Equal(2, GameCoreScene.Units("Player").Count);
		GameObject.Find("MPButton").SendMessage("OnClick");
		Engine.Run(14);
		GameCoreScene.Press(button);
		Character assistant = GameObject.Find("Unit/Player/Summon_02_B02").GetComponentInChildren<Character>();
		Assert.Equal(300, assistant.MaxHp);

		Engine.Run(31);
		GameCoreScene.Press(button);
		Assert.Equal(3, GameCoreScene.Units("Player").Count);
		GameCoreScene.Kill(assistant);
		Engine.Run(2);
		GameCoreScene.Press(button);
		Assert.Equal("Summon_03_B02", GameCoreScene.Units("Player")[2]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DestroyingTheEnemyPortalWinsAndSavesTheAwardInTheProfile()
	{
		GameObject core = GameCoreScene.Start(1);
		Engine.Run(1.1f);
		GameCoreScene.Kill(core.GetComponent<UnitManager>().EnemyPortal);
		Assert.Equal(PlayerWinLose.Win, core.GetComponent<LevelManager>().playerWinLose);

		ResultPopup result = GameCoreScene.Result(core, 5);
		Assert.Equal("Victory!", result.transform.Find("Frame/Title").GetComponent<UILabel>().text);
		Assert.Equal("100", result.transform.Find("Frame/Coins").GetComponent<UILabel>().text);
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		Assert.Equal(100, profile.Coins);
		Assert.Equal(2, profile.CurrentStage);
		Assert.Equal("100", Manager.UserProfileManager.GetKeyPairConfig("CoinTotal"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheHeroDyingWithNothingToReviveItLosesWithoutAward()
	{
		GameObject core = GameCoreScene.Start(1);
		GameCoreScene.Kill(core.GetComponent<UnitManager>().SummonedHero);
		Assert.Equal(PlayerWinLose.Lose, core.GetComponent<LevelManager>().playerWinLose);

		ResultPopup result = GameCoreScene.Result(core, 5);
		Assert.Equal("Defeated", result.transform.Find("Frame/Title").GetComponent<UILabel>().text);
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		Assert.Equal(0, profile.Coins);
		Assert.Equal(1, profile.CurrentStage);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AFallenHeroIsOfferedARevivalThatPausesTheGameAndAPotionBoughtWithGemsRevivesIt()
	{
		GameCoreScene.Boot();
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.Coins = 100;
		profile.Gems = 7;
		GameObject core = GameCoreScene.Start(1);
		Hero hero = core.GetComponent<UnitManager>().SummonedHero;
		hero.DealDamage(100000);
		Assert.Equal(0, Time.timeScale);
		RevivePopup popup = (RevivePopup)Object.FindObjectOfType(typeof(RevivePopup));
		popup.transform.Find("ConfirmButton").gameObject.SendMessage("OnClick");

		Assert.Equal(1, Time.timeScale);
		Assert.Equal(2, profile.Gems);
		Assert.Equal(0, profile.InGameItemQty["RI01"]);
		Assert.Equal(500, hero.Hp);
		hero.DealDamage(100);
		Assert.Equal(500, hero.Hp);
		Engine.Run(1);
		Assert.Equal(PlayerWinLose.Normal, core.GetComponent<LevelManager>().playerWinLose);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PastTheTutorialAFallenHeroWaitsForTheRevivalWhichGemsAllowAndDiesWhenItIsRefused()
	{
		GameCoreScene.Boot();
		Manager.UserProfileManager.isPassedTutorial = true;
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.Gems = 10;
		profile.InGameItemQty["RI01"] = 1;
		GameObject core = GameCoreScene.Start(1);
		Hero hero = core.GetComponent<UnitManager>().SummonedHero;
		hero.DealDamage(100000);
		Assert.DoesNotContain("DEATH", hero.Fsm.Fsm.Events);
		RevivePopup popup = (RevivePopup)Object.FindObjectOfType(typeof(RevivePopup));
		popup.transform.Find("ConfirmButton").gameObject.SendMessage("OnClick");
		Assert.Equal(0, profile.InGameItemQty["RI01"]);
		Assert.Equal(500, hero.Hp);

		Engine.Run(6);
		hero.DealDamage(100000);
		Assert.DoesNotContain("DEATH", hero.Fsm.Fsm.Events);
		popup = (RevivePopup)Object.FindObjectOfType(typeof(RevivePopup));
		popup.transform.Find("CancelButton").gameObject.SendMessage("OnClick");
		Assert.Equal("DEATH", hero.Fsm.Fsm.LastEventName);
		Assert.Equal(10, profile.Gems);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void KillingEveryEnemyAfterTheLastWaveWins()
	{
		GameObject core = GameCoreScene.Start(1);
		UnitManager units = core.GetComponent<UnitManager>();
		Engine.Run(22.5f);
		foreach (Character enemy in new List<Character>(units.UnitCounter.EnemySpawnList.Values))
			if (enemy != units.EnemyPortal) {
				Assert.Equal(PlayerWinLose.Normal, units.CheckWinLose());
				GameCoreScene.Kill(enemy);
			}
		Assert.Equal(PlayerWinLose.Win, core.GetComponent<LevelManager>().playerWinLose);
		Assert.Equal("0%", GameObject.Find("ProgressBar/progressLabel").GetComponent<UILabel>().text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheThirdHerosSecondSkillSummonsCreaturesOfItsPoolAtTheirStrongestLevelUnderItsLimitForNoMP()
	{
		GameCoreScene.Boot();
		Manager.UserProfileManager.SetSelectedHero("Hero3");
		Manager.UserProfileManager.GetSelectedProfile().SelectedSP.Add("HERO3SP02");
		GameObject core = GameCoreScene.Start(1, "Hero3");
		Hero hero = core.GetComponent<UnitManager>().SummonedHero;
		float mp = MPGenerator.PlayerMP;
		hero.DoHeroSPAttack(1, 1);
		Assert.Equal("START_SPECIAL_ATTACK", hero.Fsm.Fsm.LastEventName);
		hero.Fsm.Fsm.EnterState("Special Attack", new DoSpecialAttack { gameObject = new FsmOwnerDefault() });
		hero.SendMessage("FireSpecialShot", 1);
		Engine.Frame();

		List<string> player = GameCoreScene.Units("Player");
		Assert.Equal(4, player.Count);
		foreach (string name in player.GetRange(2, 2)) {
			Character creature = GameObject.Find("Unit/Player/" + name).GetComponentInChildren<Character>();
			Assert.Contains(creature.SummonKey, new[] { "C01", "C02" });
			Assert.Equal(180, creature.MaxHp);
			Assert.InRange(creature.transform.position.x, hero.transform.position.x - 120, hero.transform.position.x - 40);
		}
		Assert.InRange(MPGenerator.PlayerMP, mp, mp + 1);
		Assert.Null(GameObject.Find("SummonShot(Clone)"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheStagePreloadsTheArmyOncePerUnitAndTheLevelsEnemiesAndSpawnsWavesFromThePreloadedCopies()
	{
		GameObject core = GameCoreScene.Start(1, "Hero1", "C01", "C01");
		System.Func<string, int> idle = key => System.Array.FindAll(core.GetComponentsInChildren<Character>(true), c => c.transform.parent.name.StartsWith(key)).Length;
		Assert.Equal(10, idle("C01"));
		Assert.Equal(10, idle("E02"));
		Engine.Run(3.2f);
		Assert.Equal(7, idle("E01"));
	}

	[Fact]
	public void AFallenHeroIsRevivedWithAPotionThePlayerOwnsThoughTheGemsWouldNotBuyOne()
	{
		GameCoreScene.Boot();
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.Gems = 0;
		profile.InGameItemQty["RI01"] = 1;
		GameObject core = GameCoreScene.Start(1);
		Hero hero = core.GetComponent<UnitManager>().SummonedHero;
		hero.DealDamage(100000);
		RevivePopup popup = (RevivePopup)Object.FindObjectOfType(typeof(RevivePopup));
		popup.transform.Find("ConfirmButton").gameObject.SendMessage("OnClick");
		Assert.Equal(0, profile.InGameItemQty["RI01"]);
		Assert.Equal(500, hero.Hp);
		Engine.Run(1);
		Assert.Equal(PlayerWinLose.Normal, core.GetComponent<LevelManager>().playerWinLose);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASummonButtonWithoutAGlowTweenStillSummonsOnRelease()
	{
		GameCoreScene.Start(1, "Hero1", "C01");
		GameObject button = GameObject.Find("SummonControl/SummonButton2");
		GameCoreScene.Set(button.GetComponent<SummonButton>(), "glowTweenAlpha", null);
		Engine.Run(2);
		GameCoreScene.Press(button);
		Assert.NotNull(GameObject.Find("Unit/Player/Summon_02_C01"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ThePausedGameAndWaveTimersCountNoTimeUntilTheyResume()
	{
		GameCoreScene.Start(1);
		GameTimer timer = GameObject.Find("Timer").GetComponent<GameTimer>();
		SpawnWaveTimer waveTimer = new GameObject("WaveTimer").AddComponent<SpawnWaveTimer>();
		waveTimer.PauseTimer();
		Engine.Run(2);
		timer.PauseTimer();
		waveTimer.PauseTimer();
		float paused = timer.GetTimeBaseOnSecond();
		Engine.Run(5);
		timer.PauseTimer();
		waveTimer.PauseTimer();
		Assert.Equal(paused, timer.GetTimeBaseOnSecond(), 0.01f);
		Assert.Equal(2, waveTimer.GetTimeBaseOnSecond(), 0.1f);
	}

	[Fact]
	public void WinningAReplayedStageOfACompletedDungeonGoesOnToItsNextStage()
	{
		GameCoreScene.Boot();
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		profile.LevelProgress[1] = 4;
		profile.LevelProgress[2] = 1;
		GameObject core = GameCoreScene.Start(1);
		Engine.Run(1.1f);
		GameCoreScene.Kill(core.GetComponent<UnitManager>().EnemyPortal);
		GameCoreScene.Result(core, 5);
		Assert.Equal(1, profile.CurrentDungeon);
		Assert.Equal(2, profile.CurrentStage);
		Assert.Empty(Engine.Exceptions);
	}
}
