using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	// A returning player's save: intro seen, tutorial passed, the engineer in the team; then BEGIN on mission 1.
	internal static void StartLevelOne(bool heroDead = false)
	{
		Game.Start();
		Game.ContinuedSlot();
		GE_GameData.setCampaignLevelRecord("tutorial", 3);
		GE_HeroDataFile hero = GE_GameData.createNewHero(GE_HeroDataFile.ENUM_HeroClass.engineer);
		GE_GameData.createDefaultWeaponForHero(hero, true);
		GE_GameData.createDefaultArmourForHero(hero);
		GE_GameData.addHeroToTeam(hero);
		// heroDead kills the only hero so the map has no defender; one gem is given alongside.
		if (heroDead) { hero.KillHero(true); GE_GameData.setGems(1); }
		GE_GameData.dataSave_heroTeam();
		MGLocalStorage.saveAll();

		Game.Tap("startGame");
		Game.Tap("proceed");
		// 120 frames let the level list open before it is dragged.
		OTTTDScene.Run("wait 120");
		TapLevel("level01");
		OTTTDScene.Run("wait 30");
		Assert.Equal("missionView", Game.Screen);
		Game.Tap("rollout");
		// BEGIN goes through the loading screen before gameplay.
		Assert.Equal("loading", Game.Screen);
		WaitForGameplay();
	}

	// closes an unlock notice if the level list shows one, drags the list back to the top, taps the level
	static void TapLevel(string level)
	{
		if (Game.HasHandler("CloseSkillUnlockPopup")) Game.Tap("CloseSkillUnlockPopup");
		OTTTDScene.Run("drag 760 300 760 100");
		OTTTDScene.Run("wait 60");
		Game.Tap("selectLevel", level);
	}

	static void WaitForGameplay()
	{
		// Frame by frame, up to 400 frames, until gameplay shows and the mission runs.
		for (int i = 0; i < 400 && !(Game.Screen == "gameplay" && GE_Main.instance.missionRunning()); i++) OTTTDScene.Run("wait 1");
		Assert.Equal("gameplay", Game.Screen);
		if (Game.HasHandler("closeTip")) Game.Tap("closeTip");
	}

	// end panels pop in with a short animation: tap once they stand still
	internal static void TapWhenSettled(string handler)
	{
		OTTTDScene.Run("wait 120");
		Game.Tap(handler);
	}

	// Runs the mission fast until the condition holds (or the frame budget runs out).
	internal static void RunUntil(Func<bool> condition, int maxFrames = 3000)
	{
		GE_Main.instance.debugTimeScaleMultiplier = 6f;
		// maxFrames counts frames in steps of 10; the condition is asserted once more so a timeout
		// fails the test.
		for (int i = 0; i < maxFrames && !condition(); i += 10) OTTTDScene.Run("wait 10");
		Assert.True(condition());
	}

	static void BuildGatling(int siteIndex)
	{
		// Taps the site at that index in the unit manager's tower list, then its gatling option.
		Game.TapWorld(GE_SubSys_UnitManager.instance.getTowers()[siteIndex].transform.position);
		Game.Tap("buildTower", "gatling");
	}

	[Fact]
	public void BeginLoadsTheMapAndUndefendedHQFallsToTheWavesThenRetryReloads()
	{
		StartLevelOne(true); // the engineer lies dead: no hero defends the HQ
		AudioSource music = MGSoundManager.instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("music_horror", music.clip.name);
		GE_SubSys_UnitManager units = GE_SubSys_UnitManager.instance;
		GE_HeroCorpHQ hq = units.getHQ();
		Assert.Equal(new Vector3(0f, 0f, -1100f), hq.transform.position);
		Assert.Equal(5, units.getTowers().Count);
		Assert.Equal(3, GE_SubSys_MissionManager.instance.totalWaves);
		Assert.Equal(425, GE_GameMap.instance.buildMoney);

		// BRING IT: the first wave comes at once and pays for the time it cut
		float delay = GE_SubSys_MissionManager.instance.currentWaveDelay;
		Game.Tap("beginMission");
		// BRING IT pays 5 per second of delay cut, truncated, with 2 coins of slack below: 10 s
		// left gives 425 + 50 = 475, accepted from 473.
		Assert.InRange(GE_GameMap.instance.buildMoney, 425 + (int)(delay * 5f) - 2, 425 + (int)(delay * 5f));
		RunUntil(() => units.getEnemies().Count > 0, 300);
		GE_BaseEnemy crab = (GE_BaseEnemy)units.getEnemies()[0];
		Assert.Equal("Crabtaur", crab.UnitName);
		Assert.True(GE_GameData.getEnemyDiscovered(crab));

		// no tower built: the enemies walk their path to the HQ and hit it until it dies
		RunUntil(() => hq.getHealthP() < 1f);
		// The enemy may already be destroyed, hence the null check.
		Assert.True(crab == null || Vector3.Distance(crab.transform.position, hq.transform.position) < 400f);
		RunUntil(() => hq.isDead);
		RunUntil(() => Game.HasHandler("setCharactersGainXP"), 1500);
		Assert.False(music.isPlaying && music.clip.name == "music_horror"); // the level's music stopped (the aftermath may follow)
		Assert.False(GE_Main.instance.missionRunning());
		// A loss leaves the record at 0.
		Assert.Equal(0, GE_GameData.getCampaignLevelRecord("level01"));
		TapWhenSettled("setCharactersGainXP");
		RunUntil(() => Game.HasHandler("restartGame"), 600);

		TapWhenSettled("restartGame");
		Assert.Equal("loading", Game.Screen);
		WaitForGameplay();
		// Retry brings a new HQ at full health, no enemies and the starting 425.
		Assert.NotSame(hq, GE_SubSys_UnitManager.instance.getHQ());
		Assert.Equal(1f, GE_SubSys_UnitManager.instance.getHQ().getHealthP());
		Assert.Empty(GE_SubSys_UnitManager.instance.getEnemies());
		Assert.Equal(425, GE_GameMap.instance.buildMoney);

		// lost again before the first wave: the coins of the loss before are not paid again
		int coins = GE_GameData.getNumHeroCoins();
		// The first loss must have paid coins for the check below to mean anything.
		Assert.True(coins > 0);
		// The HQ is destroyed directly, before any wave comes.
		GE_SubSys_UnitManager.instance.getHQ().dealDamage(100000f, GE_GameConst.dmgType.physical, null);
		RunUntil(() => Game.HasHandler("setCharactersGainXP"), 1500);
		Assert.Equal(coins, GE_GameData.getNumHeroCoins());
	}

	[Fact]
	public void DefendedMissionIsWonKillsPayAndTheRecordAndRewardsAreSavedThenContinueReturnsToLevelSelect()
	{
		StartLevelOne();
		OTTTDScene.Run("wait 200");
		BuildGatling(0);
		BuildGatling(2);
		int coins = GE_GameData.getNumHeroCoins();
		Game.Tap("beginMission");
		// Money is read after BRING IT, so the early-start bonus is already in it.
		int money = GE_GameMap.instance.buildMoney;

		GE_SubSys_UnitManager units = GE_SubSys_UnitManager.instance;
		RunUntil(() => units.getEnemies().Count > 0, 600);
		GE_BaseEnemy first = (GE_BaseEnemy)units.getEnemies()[0];
		RunUntil(() => first == null || first.isDead);
		// The first kill must pay exactly its killMoney.
		Assert.Equal(money + first.killMoney, GE_GameMap.instance.buildMoney);

		RunUntil(() => !GE_Main.instance.missionRunning(), 6000);
		Assert.False(units.getHQ().isDead);
		// A defended win records 3 on level01 and pays coins.
		Assert.Equal(3, GE_GameData.getCampaignLevelRecord("level01"));
		Assert.True(GE_GameData.getNumHeroCoins() > coins);

		RunUntil(() => Game.HasHandler("setCharactersGainXP"), 1500);
		TapWhenSettled("setCharactersGainXP");
		RunUntil(() => Game.HasHandler("endScreenContinue"), 1500);
		GE_GameData.dataLoad_heroTeam();
		// The only hero's saved XP equals the mission's XpToGive.
		Assert.Equal(GE_GameMap.instance.XpToGive, GE_GameData.getHeroTeam()[0].xp);
		Assert.True(GE_GameMap.instance.XpToGive > 0);
		TapWhenSettled("endScreenContinue");
		OTTTDScene.Run("wait 30");
		Assert.Equal("levelSelect", Game.Screen);
		Assert.False(GE_Main.instance.missionInProgress());
	}

	[Fact]
	public void PauseOrLostFocusStopsTheMissionResumeGoesOnAndTheBackKeyPausesThenQuitsToLevelSelect()
	{
		StartLevelOne();
		Game.Tap("beginMission");
		OTTTDScene.Run("wait 120");
		GE_BaseUnit enemy = GE_SubSys_UnitManager.instance.getEnemies()[0];

		Game.Tap("pauseGame");
		Assert.True(GE_Main.instance.isPaused());
		Vector3 p = enemy.transform.position;
		OTTTDScene.Run("wait 60");
		// While paused, the time scale is 0 and the enemy does not move over 60 frames.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(p, enemy.transform.position);

		Game.Tap("resumeGame");
		Assert.True(GE_Main.instance.missionRunning());
		OTTTDScene.Run("wait 60");
		Assert.NotEqual(p, enemy.transform.position);

		// losing focus pauses it too, and the pause panel stays when focus returns
		OTTTDScene.Run("focus 0");
		Assert.True(GE_Main.instance.isPaused());
		OTTTDScene.Run("focus 1");
		OTTTDScene.Run("wait 60");
		Assert.True(GE_Main.instance.isPaused());
		Game.Tap("resumeGame");

		// The first back key pauses; the second quits to level select.
		OTTTDScene.Run("key Escape");
		Assert.True(GE_Main.instance.isPaused());
		OTTTDScene.Run("key Escape");
		Assert.Equal("levelSelect", Game.Screen);
		Assert.False(GE_Main.instance.missionInProgress());
		// Quitting clears the enemies and leaves the record at 0.
		Assert.Empty(GE_SubSys_UnitManager.instance.getEnemies());
		Assert.Equal(0, GE_GameData.getCampaignLevelRecord("level01"));
	}
}
