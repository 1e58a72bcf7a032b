/*
 * Plays an endless run of level01 reached from the tutorial. It quits to level select, turns
 * endless mode on, rolls out and waits for wave 2. It then quits so the HQ dies, and checks the
 * saved best wave and highscore and the untouched campaign record.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests
{
	[Fact]
	public void EndlessRunSavesItsBestWaveAndScoreWhenTheHQDies()
	{
		TutorialTests.StartTutorial();
		Game.Tap("closeTip");
		Game.Tap("pauseGame");
		Game.Tap("quit");
		HeadlessPlayer.Frames(30);
		Assert.Equal("levelSelect", Game.Screen);

		Game.Tap("ToggleEndlessMode", i => i.intVal == 1);
		Assert.True(GE_Main.instance.endlessMode);
		Game.Tap("selectLevel", "level01");
		Assert.Equal("missionView", Game.Screen);
		Game.Tap("rollout");
		// Rollout takes frames to reach gameplay, so this calls Frames(30) up to 20 times.
		for (int i = 0; i < 20 && Game.Screen != "gameplay"; i++) HeadlessPlayer.Frames(30);
		Assert.Equal("gameplay", Game.Screen);
		Assert.Equal("level01", GE_Main.instance.getCurrentMap());

		GE_SubSys_MissionManager mm = GE_SubSys_MissionManager.instance;
		for (int i = 0; i < 400 && mm.currentWave < 2; i++) HeadlessPlayer.Frames(30);
		Assert.Equal(2, mm.currentWave);
		Assert.True(GE_Main.instance.missionRunning());

		// QUIT in endless ends the run by killing the HQ
		Game.Tap("pauseGame");
		Game.Tap("quit");
		// Polls up to 40 times until a best wave is saved; 0 means none yet.
		for (int i = 0; i < 40 && GE_GameData.getEndlessLevelBestWave("level01") == 0; i++) HeadlessPlayer.Frames(30);
		Assert.True(GE_SubSys_UnitManager.instance.getHQ().isDead);
		Assert.Equal(3, GE_GameData.getEndlessLevelBestWave("level01"));
		Assert.True(GE_GameData.getEndlessLevelHighscore("level01") >= 50000);
		Assert.Equal(0, GE_GameData.getEndlessLevelRecord("level01"));
	}
}
