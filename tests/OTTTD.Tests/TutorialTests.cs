/*
 * Plays the tutorial mission from a fresh save to its end. waitFor polls pendingCondition, which
 * reads the wait condition of the last event in the first remaining wave, and each step then gives
 * the input that condition waits for. named reads private dictionaries on the game map by
 * reflection to find positions and towers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void FirstHeroPlaysTheTutorialThroughToItsMissionEnd()
	{
		StartTutorial();
		Assert.Equal("gameplay", Game.Screen);
		Assert.Equal("tutorial", GE_Main.instance.getCurrentMap());
		Assert.True(GE_GameMap.instance.tutorialMode);

		Game.Tap("closeTip");
		waitFor("tutorialCondition_camControl");
		OTTTDScene.Run("drag 300 400 900 400");
		OTTTDScene.Run("drag 300 200 600 600");

		waitFor("tutorialCondition_A");
		GE_BaseUnit hero = GE_SubSys_UnitManager.instance.getHeroes()[0];
		Game.TapWorld(hero.transform.position);
		Assert.True(hero.isSelected);

		waitFor("tutorialCondition_B");
		Game.TapWorld(named<Vector3>("_namedPositionNodes", "A"));

		waitFor("tutorialCondition_towerA_hasInstallation");
		int cash = GE_GameMap.instance.buildMoney;
		Game.TapWorld(named<GE_BaseTower>("_identifiableTowers", "deploy_A").transform.position);
		Game.Tap("buildTower", "gatling");
		Assert.True(GE_GameMap.instance.buildMoney < cash);

		waitFor("allEnemiesDead");
		waitFor("tutorialCondition_E");
		GE_BaseTower towerB = named<GE_BaseTower>("_identifiableTowers", "tutorialTower_B");
		Assert.True(towerB.getHealthP() < 0.5f);
		Game.TapWorld(hero.transform.position);
		Game.TapWorld(named<Vector3>("_namedPositionNodes", "B"));

		waitFor("tutorialCondition_F");
		Assert.True(towerB.getHealthP() > 0.96f);
		Game.Tap("prepAbility");

		waitFor("tutorialCondition_G");
		Game.TapWorld(towerB.transform.position);

		// At most 120 batches of 60 frames (7200 frames) for the mission to stop running.
		for (int i = 0; i < 120 && GE_Main.instance.missionRunning(); i++) HeadlessPlayer.Frames(60);
		Assert.Empty(GE_SubSys_MissionManager.instance.getWaves());
		Assert.False(GE_Main.instance.missionRunning());
		Assert.Equal(3, GE_GameData.getCampaignLevelRecord("tutorial"));
	}

	// New game in slot A, intro skipped, the engineer recruited: its CONTINUE starts the tutorial.
	public static void StartTutorial()
	{
		Game.Start();
		Game.Tap("startGame");
		Game.Tap("proceed");
		Game.Tap("showSkip");
		Game.Tap("skipIntro");
		HeadlessPlayer.Frames(30);
		Game.Tap("proceed");
		// At most 20 batches of 30 frames; callers assert the screen themselves.
		for (int i = 0; i < 20 && Game.Screen != "gameplay"; i++) HeadlessPlayer.Frames(30);
	}

	// Runs frames until the mission's next pending event is the named wait condition.
	static void waitFor(string condition)
	{
		// At most 200 batches of 30 frames, then the Assert reports whatever condition is pending.
		for (int i = 0; i < 200 && pendingCondition() != condition; i++) HeadlessPlayer.Frames(30);
		Assert.Equal(condition, pendingCondition());
		HeadlessPlayer.Frames(30);
	}

	static string pendingCondition()
	{
		List<GE_MissionWave> waves = GE_SubSys_MissionManager.instance.getWaves();
		// With no waves left the result is null, which never matches a named condition.
		if (waves.Count == 0) return null;
		List<GE_WaveEvent> events = waves[0].getWaveEvents();
		// An empty event list also yields null.
		return events.Count > 0 ? events[events.Count - 1].waitCondition : null;
	}

	static T named<T>(string field, string key)
	{
		// GetField returns null for an unknown name, so a wrong field name throws here.
		FieldInfo f = typeof(GE_GameMap).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
		return ((Dictionary<string, T>)f.GetValue(GE_GameMap.instance))[key];
	}
}
