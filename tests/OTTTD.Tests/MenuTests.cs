/*
 * Drives the menu screens through the headless scene. Each test starts or restarts the game, taps
 * interactions chosen by their callback's method name, and asserts the screen name, the texts
 * shown and what ends up in storage. Small helpers read the open screen's interactions and sprite
 * strings, and capture console output to check opened links and login calls. Restarting rebuilds
 * the scene on the stored saves, which is how persistence of settings and slots is proven. newGame
 * gives slot A a first game, which several tests then continue after a restart.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu screens: main menu, options, save slots, story intro, new team member, level select, mission briefing, credits.
public class MenuTests
{
	/// <summary>
	/// Keeps only interactions that have both a parent object and a callback whose method is named
	/// handler. The result may be empty, but it holds no interaction without a parent or callback.
	/// </summary>
	static MGUIInteraction[] interactions(string handler)
	{
		return OTTTDScene.main.menuSystem.getCurrentScreen()._interactions.Values.Where(i => i.parentObj != null && i.callback != null && i.callback.Method.Name == handler).ToArray();
	}

	// The texts shown under the open screen's object of that name.
	static string[] texts(string objectName)
	{
		// The true argument also searches inactive children, so texts of hidden objects are
		// returned too. First throws if no object has that name, and the test then fails.
		Transform t = OTTTDScene.main.menuSystem.getCurrentScreen().transform.GetComponentsInChildren<Transform>(true).First(c => c.name == objectName);
		return t.GetComponentsInChildren<MGSpriteString>(true).Select(s => s.currentString).ToArray();
	}

	// The texts on the level list's entry of that level (a rebuilt list names its entries anew: listItem_<level>_<n>).
	static string[] levelTexts(string level)
	{
		// No true argument is passed here, so only active entries are searched. Both the exact
		// name and the numbered form match, and the first match in hierarchy order wins.
		Transform t = OTTTDScene.main.menuSystem.getCurrentScreen().transform.GetComponentsInChildren<Transform>().First(c => c.name == "listItem_" + level || c.name.StartsWith("listItem_" + level + "_"));
		return t.GetComponentsInChildren<MGSpriteString>(true).Select(s => s.currentString).ToArray();
	}

	// The label of the button that calls the handler with that intVal.
	static string label(string handler, int intVal)
	{
		// Only the first sprite string under the button is returned. If no interaction has that
		// intVal, First throws.
		return interactions(handler).First(i => i.intVal == intVal).parentObj.GetComponentsInChildren<MGSpriteString>(true)[0].currentString;
	}

	// Starts the program again on the same saves.
	static void restart()
	{
		// Build comes before Boot. No storage is cleared here, so the fresh boot reads back
		// whatever the previous run saved.
		OTTTDScene.Build();
		OTTTDScene.Boot();
	}

	/// <summary>
	/// Redirects Console.Out into a StringWriter while the action runs. The finally block restores
	/// the previous writer even if the action throws, so later output is not captured by accident.
	/// The method returns everything that was written, for substring checks.
	/// </summary>
	static string log(Action inAction)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { inAction(); }
		finally { Console.SetOut(old); }
		return w.ToString();
	}

	// A first game on slot A: the intro is skipped and the engineer recruited.
	static void newGame()
	{
		// Start, open the slot list, pick slot A (intVal 0), reveal and press skip, then confirm
		// the recruit. showSkip must come before skipIntro, because the skip button starts
		// inactive.
		Game.Start();
		Game.Tap("startGame");
		Game.Tap("proceed", i => i.intVal == 0);
		Game.Tap("showSkip");
		Game.Tap("skipIntro");
		Game.Tap("proceed");
	}

	[Fact]
	public void MainMenuLinksOpenTheirPagesAndTheBackKeyQuitsAfterConfirming()
	{
		Game.Start();

		// Taps each followLink interaction with its own stringVal, so every link on the main menu
		// is exercised in one captured run.
		string links = log(() =>
		{
			foreach (MGUIInteraction link in interactions("followLink"))
				Game.Tap("followLink", link.stringVal);
		});
		Assert.Contains("OpenURL: http://www.studio.example/forum/", links);
		Assert.Contains("OpenURL: http://www.facebook.com/ExampleStudio", links);
		Assert.Contains("OpenURL: http://twitter.com/examplestudio", links);

		Game.Tap("creditsMenu");
		Assert.Equal("credits", Game.Screen);
		Game.Tap("goBack");
		Assert.Equal("mainMenu", Game.Screen);

		// Escape on the main menu opens the QUIT GAME confirmation. intVal 0 dismisses it, leaving
		// quit unrequested and the main menu open; intVal 1 confirms.
		OTTTDScene.Run("key Escape");
		Assert.Contains("QUIT GAME", texts("confirmationBox"));
		Game.Tap("closeConfirmation", i => i.intVal == 0);
		Assert.False(HeadlessPlayer.QuitRequested);
		Assert.Equal("mainMenu", Game.Screen);

		OTTTDScene.Run("key Escape");
		Game.Tap("closeConfirmation", i => i.intVal == 1);
		Assert.True(HeadlessPlayer.QuitRequested);
		// Once quit has been requested, Run reports false for a further frame.
		Assert.False(OTTTDScene.Run("wait 1"));
	}

	[Fact]
	public void OptionsSetSoundMusicAndGibsAndKeepThemAcrossARestart()
	{
		Game.Start();
		// The music plays on the sound manager's own AudioSource, and the menu track is already
		// playing at start.
		AudioSource music = MGSoundManager.instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("music_menu", music.clip.name);
		Game.Tap("optionsMenu");

		// intVal 0 turns sound effects off; later in the test, intVal 1 turns them back on.
		Game.Tap("SetSoundEffects", i => i.intVal == 0);
		MGUIInteraction slider = interactions("ChangeMusicSlider")[0];
		Vector3 knob = Game.ScreenPoint(slider);
		// Drags the music knob 1000 units left from its own screen point, far enough that the
		// volume reaches exactly 0.
		OTTTDScene.Run("drag " + knob.x + " " + knob.y + " " + (knob.x - 1000f) + " " + knob.y);
		Assert.Equal(0f, music.volume);
		Game.Tap("SetGibs", i => i.intVal == 0);
		// With sound effects off, the click's sound object holds no source at all.
		Assert.Null(MGSoundManager.instance.getSoundObjByName(OTTTDAssets.sfx.sfx_uiSubtleClick.name).source);
		string playGames = log(() =>
		{
			Game.Tap("OpenGameCenter");
			Game.Tap("OpenLeaderboard");
		});
		// Split returns one more piece than there are occurrences, so subtracting 1 counts the
		// Login() lines. Two buttons tapped give 2.
		Assert.Equal(2, playGames.Split("CALVAVEX_ScoresAndAchievements.Login()").Length - 1);
		Game.Tap("CloseOptions");
		// After closing, no CloseOptions interaction is left on the open screen.
		Assert.Empty(interactions("CloseOptions"));

		// After the restart, sound off, music volume 0 (in the manager and on the AudioSource) and
		// gibs off are all read back from storage.
		restart();
		Assert.False(MGSoundManager.instance._audioSoundOn);
		Assert.Equal(0f, MGSoundManager.instance._audioMusicVolume);
		Assert.Equal(0f, MGSoundManager.instance.GetComponent<AudioSource>().volume);
		Assert.Equal(GE_Main.gibsSetting.off, GE_Main.currentGibSetting);

		Game.Tap("optionsMenu");
		Game.Tap("SetSoundEffects", i => i.intVal == 1);
		// intVal 3 must come back as the high gib setting after the next restart, just as intVal 0
		// came back as off.
		Game.Tap("SetGibs", i => i.intVal == 3);
		// Turning sound effects back on plays the subtle click straight away, at volume 0.6.
		AudioSource click = MGSoundManager.instance.getSoundObjByName(OTTTDAssets.sfx.sfx_uiSubtleClick.name).source;
		Assert.True(click.isPlaying);
		Assert.Equal(0.6f, click.volume);
		Game.Tap("CloseOptions");
		restart();
		Assert.True(MGSoundManager.instance._audioSoundOn);
		Assert.Equal(GE_Main.gibsSetting.high, GE_Main.currentGibSetting);
	}

	[Fact]
	public void ANewSlotPlaysTheIntroThenRecruitsAndSavesTheEngineer()
	{
		Game.Start();
		Game.Tap("startGame");
		// A fresh slot's button reads EMPTY, and choosing it opens the story intro rather than the
		// level select.
		Assert.Equal("EMPTY", label("proceed", 0));
		Game.Tap("proceed", i => i.intVal == 0);
		Assert.Equal("storyIntro", Game.Screen);
		// The skip interaction exists but stays inactive until showSkip reveals it.
		Assert.Empty(interactions("skipIntro").Where(i => i.parentObj.gameObject.activeInHierarchy));
		Game.Tap("showSkip");
		Game.Tap("skipIntro");

		Assert.Equal("newTeamMember", Game.Screen);
		Assert.Contains("ENGINEER", texts("UI SCREEN newTeamMember"));
		string before = texts("heroName")[0];
		Game.Tap("randomizeName");
		// Waits 60 frames before the name is read again, then asserts it changed.
		OTTTDScene.Run("wait 60");
		string name = texts("heroName")[0];
		Assert.NotEqual(before, name);
		// proceed leads to the loading screen. The restart below shows that the recruit was
		// already saved by this point.
		Game.Tap("proceed");
		Assert.Equal("loading", Game.Screen);

		restart();
		Game.Tap("startGame");
		// The continued slot now reads GAME A, and its summary frame shows 1 / 7.
		Assert.Equal("GAME A", label("proceed", 0));
		Assert.Contains("1 / 7", texts("frameA"));
		Game.Tap("proceed", i => i.intVal == 0);
		Assert.Equal("levelSelect", Game.Screen);
		GE_HeroDataFile hero = GE_GameData.getHerobyClass(GE_HeroDataFile.ENUM_HeroClass.engineer);
		// The stored name matches the shown one only once upper-cased, because the screen shows
		// names in capitals.
		Assert.Equal(name, hero.heroName.ToUpperInvariant());
	}

	[Fact]
	public void AContinuedSlotShowsItsSummaryAndIsDeletedOnlyAfterConfirming()
	{
		// newGame followed by restart turns slot A into a continued game read from storage.
		newGame();
		restart();
		Game.Tap("startGame");

		string[] summary = texts("frameA");
		Assert.Contains("10", summary);
		// The star total is three per campaign level with none earned yet; for example, 10
		// campaign levels would show 0 / 30.
		Assert.Contains("0 / " + GE_GameData.getCampaignLevels().Count * 3, summary);
		Assert.Contains("1 / 7", summary);
		Assert.Equal("EMPTY", label("proceed", 1));

		// The first delete is cancelled with intVal 0, so the slot must still read GAME A.
		Game.TapSeen("deleteSlotConfirm", i => i.intVal == 0);
		Assert.Contains("CONFIRM DELETE", texts("confirmationBox"));
		Game.Tap("closeConfirmation", i => i.intVal == 0);
		Assert.Equal("GAME A", label("proceed", 0));

		// Confirming with intVal 1 empties the slot and removes its delete button. The restart
		// then shows the deletion reached storage, because the slot opens the intro again.
		Game.Tap("deleteSlotConfirm", i => i.intVal == 0);
		Game.Tap("closeConfirmation", i => i.intVal == 1);
		Assert.Equal("saveSlot", Game.Screen);
		Assert.Equal("EMPTY", label("proceed", 0));
		Assert.Empty(interactions("deleteSlotConfirm"));

		restart();
		Game.Tap("startGame");
		Assert.Equal("EMPTY", label("proceed", 0));
		Game.Tap("proceed", i => i.intVal == 0);
		Assert.Equal("storyIntro", Game.Screen);
	}

	[Fact]
	public void TheCloudButtonIsHiddenWhileSignedOutAndOnceSignedInOpensCloudDataBesideSlotCsTrashCan()
	{
		Game.Start();
		Game.Tap("startGame");
		// While signed out, the cloud button's object is not visible, and pressing it opens no
		// Cloud Save Popup.
		MGUIInteraction cloud = interactions("OnBtnCloudPress")[0];
		Assert.False(cloud.parentObj.visible);

		Game.Tap("OnBtnCloudPress");
		Assert.DoesNotContain(OTTTDScene.main.menuSystem.getCurrentScreen().GetComponentsInChildren<Transform>(true), t => t.name == "Cloud Save Popup");

		// only a test's own call signs the Play Games stand-in in; slot C holds a game
		PlayGameServices.testSignedIn = true;
		// Slot index 2 is slot C. Writing hasData there makes C a continued slot, and Escape plus
		// startGame reopens the slot list after the storage change.
		MGLocalStorage.setSaveSlot(2);
		MGLocalStorage.setInt("hasData", 1);
		OTTTDScene.Run("key Escape");
		Game.Tap("startGame");
		// Slot C now has its own delete button with a confirmation. Once that is cancelled, the
		// cloud button opens the CLOUD DATA popup.
		Game.TapSeen("deleteSlotConfirm", i => i.intVal == 2);
		Assert.Contains("CONFIRM DELETE", texts("confirmationBox"));
		Game.Tap("closeConfirmation", i => i.intVal == 0);
		Game.TapSeen("OnBtnCloudPress");
		Assert.Contains("CLOUD DATA", texts("Cloud Save Popup"));
	}

	[Fact]
	public void LevelSelectLocksLevelsByTheRecordsAndOpensItsDoors()
	{
		newGame();
		restart();
		Game.Tap("startGame");
		Game.Tap("proceed", i => i.intVal == 0);
		Assert.Equal("levelSelect", Game.Screen);

		// On a new game only the tutorial is selectable, and level01 is listed as 2 - LOCKED.
		Assert.Equal(new[] { "tutorial" }, interactions("selectLevel").Select(i => i.stringVal).ToArray());
		Assert.Contains("2 - LOCKED", texts("listItem_level01"));
		// A locked entry has no selectLevel handler, so it is found by object name and tapped at
		// its screen point. The screen must stay on level select.
		MGUIInteraction locked = OTTTDScene.main.menuSystem.getCurrentScreen()._interactions.Values.First(i => i.parentObj != null && i.parentObj.name == "listItem_level01");
		Vector3 p = Game.ScreenPoint(locked);
		OTTTDScene.Run("tap " + p.x + " " + p.y);
		Assert.Equal("levelSelect", Game.Screen);

		// The intro, team and encyclopedia screens each return to level select on Escape.
		Game.Tap("replayIntro");
		Assert.Equal("storyIntro", Game.Screen);
		OTTTDScene.Run("key Escape");
		Assert.Equal("levelSelect", Game.Screen);

		Game.Tap("goTeamManagement");
		Assert.Equal("manageTeam", Game.Screen);
		OTTTDScene.Run("key Escape");
		Assert.Equal("levelSelect", Game.Screen);

		Game.Tap("openEncyclopedia");
		Assert.Equal("encyclopedia", Game.Screen);
		OTTTDScene.Run("key Escape");
		Assert.Equal("levelSelect", Game.Screen);

		// goBack from level select returns to the slot list.
		Game.Tap("goBack");
		Assert.Equal("saveSlot", Game.Screen);
	}

	[Fact]
	public void AnAffordableWeaponIsAnnouncedOnceAndItsPopupLeadsToTheTeam()
	{
		newGame();
		restart();
		// Coins are written straight into slot A's storage before the slot is opened, so the level
		// select finds enough of them for a weapon.
		MGLocalStorage.setSaveSlot(0);
		MGLocalStorage.setInt("heroCoins", 100000);
		Game.Tap("startGame");
		Game.Tap("proceed", i => i.intVal == 0);
		// Single requires exactly one weapon popup. Its stringVal must reach the team screen as
		// the notified weapon.
		MGUIInteraction weapon = interactions("GoToWeaponUnlock").Single();
		Game.Tap("GoToWeaponUnlock");
		Assert.Equal("manageTeam", Game.Screen);
		Assert.Equal(weapon.stringVal, UI_Screen_ManageTeam._notificationWeapon);

		// After returning, the weapon popup is not offered a second time.
		OTTTDScene.Run("key Escape");
		Assert.Equal("levelSelect", Game.Screen);
		Assert.Empty(interactions("GoToWeaponUnlock"));
	}

	[Fact]
	public void TheBriefingShowsTheSquadAndBeginsTheMission()
	{
		newGame();
		restart();
		Game.Tap("startGame");
		Game.Tap("proceed", i => i.intVal == 0);
		Game.Tap("selectLevel", "tutorial");
		Assert.Equal("missionView", Game.Screen);
		Assert.Contains("TUTORIAL", texts("UI SCREEN missionView"));
		// With only the engineer hired, one cell (intVal 1) can be edited and no selector is
		// offered. Two empty cells show the unknown portrait.
		Assert.Equal(new[] { 1 }, interactions("editHero").Select(i => i.intVal).ToArray());
		Assert.Empty(interactions("openHeroSelector"));
		Assert.Equal(new[] { "gHeroCellPortraitUnknown", "gHeroCellPortraitUnknown" }, Game.EmptyCellPortraits());

		Game.Tap("editHero", i => i.intVal == 1);
		Assert.Equal("manageTeam", Game.Screen);
		// The briefing records slot 1 as the pending swap while the team screen is open, and
		// Escape returns to the briefing.
		Assert.Equal(1, UI_Screen_MissionView.pendingHeroSwapSlot);
		OTTTDScene.Run("key Escape");
		Assert.Equal("missionView", Game.Screen);

		Game.Tap("goBack");
		Assert.Equal("levelSelect", Game.Screen);
		Game.Tap("selectLevel", "tutorial");
		// The rollout button carries intVal -1 and reads BEGIN in campaign mode.
		Assert.Equal("BEGIN", label("rollout", -1));
		Game.Tap("rollout");
		Assert.Equal("loading", Game.Screen);
	}

	[Fact]
	public void RecordsUnlockTheNextLevelAndTheEndlessTabLocksLevelsByStarsAndBeginsEndless()
	{
		// The prepare action writes slot data before level select opens: two heroes, and 3-star
		// records on the tutorial and level01.
		Game.StartInLevelSelect(() => {
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket");
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.assault, "Ann Anvil");
			GE_GameData.setCampaignLevelRecord("tutorial", 3);
			GE_GameData.setCampaignLevelRecord("level01", 3);
		});

		// level01's record unlocks level02, which is still to be played
		Assert.Equal(new[] { "tutorial", "level01", "level02" }, interactions("selectLevel").Select(i => i.stringVal).ToArray());
		// selectLevel's intVal follows list position. Entry 1 is level01, already recorded
		// (REPLAY), and entry 2 is level02, unplayed (PLAY). level03 is shown as 4 because the
		// tutorial is number 1.
		Assert.Equal("REPLAY", label("selectLevel", 1));
		Assert.Equal("PLAY", label("selectLevel", 2));
		Assert.Contains("4 - LOCKED", levelTexts("level03"));
		Game.Tap("selectLevel", "level02");
		Assert.Equal("missionView", Game.Screen);
		Assert.Contains("MISSION 2", texts("UI SCREEN missionView"));
		Assert.Equal("BEGIN", label("rollout", -1));
		Game.Tap("goBack");

		// 6 stars: the endless levels that ask for up to 6 are open, the rest show what they ask
		Game.Tap("ToggleEndlessMode", i => i.intVal == 1);
		Assert.True(GE_Main.instance.endlessMode);
		Assert.Equal(new[] { "level01", "level02" }, interactions("selectLevel").Select(i => i.stringVal).ToArray());
		Assert.Equal("PLAY", label("selectLevel", 1));
		Assert.Contains("E2 -MISSION 2", levelTexts("level02"));
		// A locked endless entry shows exactly two texts: its E-number label and the star count it
		// asks for, 12 for level03 and 24 for level05.
		Assert.Equal(new[] { "E3 - LOCKED", ": 12" }, levelTexts("level03"));
		Assert.Equal(new[] { "E5 - LOCKED", ": 24" }, levelTexts("level05"));

		Game.Tap("ToggleEndlessMode", i => i.intVal == 0);
		Assert.False(GE_Main.instance.endlessMode);
		Assert.Equal(new[] { "tutorial", "level01", "level02" }, interactions("selectLevel").Select(i => i.stringVal).ToArray());

		// Endless mode chosen on level select carries through the briefing to the loading screen,
		// together with the selected level.
		Game.Tap("ToggleEndlessMode", i => i.intVal == 1);
		Game.Tap("selectLevel", "level02");
		Assert.Equal("missionView", Game.Screen);
		Assert.Contains("HIGHEST WAVE: 0", texts("UI SCREEN missionView"));
		Assert.Equal("BEGIN ENDLESS", label("rollout", -1));
		Game.Tap("rollout");
		Assert.Equal("loading", Game.Screen);
		Assert.True(GE_Main.instance.endlessMode);
		Assert.Equal("level02", GE_Main.instance.selectedLevel);
	}

	[Fact]
	public void SwapPutsAHeroFromTheRosterIntoTheBriefingSlotButNotOneAlreadyInTheSquad()
	{
		Game.StartInLevelSelect(() => {
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket");
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.assault, "Ann Anvil");
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.recon, "Rex Scope");
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.rocketeer, "Roy Booster");
		});
		Game.Tap("selectLevel", "tutorial");
		// With four heroes hired, the briefing offers selectors on slots 1 to 3.
		Assert.Equal(new[] { 1, 2, 3 }, interactions("openHeroSelector").Select(i => i.intVal).ToArray());

		// The slot 2 selector opens the team screen. Roster entry 0 is refused, so slot 2 keeps
		// index 1 and the screen stays put; entry 3 is accepted.
		Game.Tap("openHeroSelector", i => i.intVal == 2);
		Assert.Equal("manageTeam", Game.Screen);
		Game.Tap("openHeroView", i => i.intVal == 0);
		Assert.Equal("manageTeam", Game.Screen);
		Assert.Equal(1, GE_GameData.getActiveHeroSlot2());

		// Roster index 3 goes into slot 2, is stored under activeSlot2, and replaces ANN ANVIL
		// with ROY BOOSTER on the briefing.
		Game.Tap("openHeroView", i => i.intVal == 3);
		Assert.Equal("missionView", Game.Screen);
		Assert.Equal(3, GE_GameData.getActiveHeroSlot2());
		Assert.Equal(3, MGLocalStorage.getInt("activeSlot2"));
		Assert.Contains("ROY BOOSTER", texts("heroFrame"));
		Assert.DoesNotContain("ANN ANVIL", texts("heroFrame"));
	}

	[Fact]
	public void UnspentSkillPointsAreAnnouncedOnceAndThePopupOpensTheHerosSkillTree()
	{
		Game.StartInLevelSelect(() => {
			// Giving xpLookupTable[2] XP leaves the engineer with unspent points, so level select
			// opens the skill popup.
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket").giveXP(GE_GameData.xpLookupTable[2]);
		});
		Assert.NotEmpty(interactions("CloseSkillUnlockPopup"));

		Game.Tap("GoToSkillUnlock");
		Assert.Equal("manageTeam", Game.Screen);
		// The team screen opens on the notified class with the skill tree ready to select.
		Assert.Equal(GE_HeroDataFile.ENUM_HeroClass.engineer, UI_Screen_ManageTeam._notificationClass);
		Assert.NotEmpty(interactions("selectSkillHandler"));

		OTTTDScene.Run("key Escape");
		Assert.Equal("levelSelect", Game.Screen);
		// After returning, the skill popup is not offered a second time.
		Assert.Empty(interactions("GoToSkillUnlock"));
	}

	[Fact]
	public void AnAffordableWeaponIsAnnouncedBeforeUnspentSkillPointsAndTheirPopupFollowsOnceItCloses()
	{
		Game.StartInLevelSelect(() => {
			// With both conditions at once, the weapon popup comes first. Only after it closes and
			// 5 frames pass does the skill popup appear.
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket").giveXP(GE_GameData.xpLookupTable[2]);
			GE_GameData.setHeroCoins(100000);
		});
		Assert.NotEmpty(interactions("CloseWeaponUnlockPopup"));
		Assert.Empty(interactions("CloseSkillUnlockPopup"));

		Game.Tap("CloseWeaponUnlockPopup");
		OTTTDScene.Run("wait 5");
		Assert.Empty(interactions("CloseWeaponUnlockPopup"));
		Assert.NotEmpty(interactions("CloseSkillUnlockPopup"));
	}

	[Fact]
	public void ThePausePanelOpensTheOptionsAndClosingThemReturnsToIt()
	{
		// Starts inside the tutorial mission and dismisses its first tip before pausing.
		TutorialTests.StartTutorial();
		Game.Tap("closeTip");
		Game.Tap("pauseGame");
		Game.Tap("optionsMenu");
		Assert.Contains("OPTIONS", texts("optionsBox"));

		// Options opened from the pause panel store sound globally (soundOn 0). Closing them
		// leaves the game paused until resumeGame.
		Game.Tap("SetSoundEffects", i => i.intVal == 0);
		Game.Tap("CloseOptions");
		Assert.Empty(interactions("CloseOptions"));
		Assert.Equal(0f, MGLocalStorage.getGlobalFloat("soundOn"));
		Assert.True(GE_Main.instance.isPaused());

		Game.Tap("resumeGame");
		Assert.True(GE_Main.instance.missionRunning());
	}

	[Fact]
	public void CreditsScrollByDragAndReturnToTheMainMenuAtTheEnd()
	{
		Game.Start();
		Game.Tap("creditsMenu");
		// The credits' external link is checked through the captured OpenURL line.
		string links = log(() => Game.Tap("ExternalLink", "http://www.studio.example"));
		Assert.Contains("OpenURL: http://www.studio.example", links);

		// Counts frames in steps of 10, capped at 6000, until the credits end by themselves and
		// return to the main menu.
		int frames = 0;
		while (Game.Screen == "credits" && frames < 6000) { OTTTDScene.Run("wait 10"); frames += 10; }
		Assert.Equal("mainMenu", Game.Screen);

		Game.Tap("creditsMenu");
		MGUIInteraction frame = interactions("SlideCredits")[0];
		Vector3 p = Game.ScreenPoint(frame);
		int dragged = 0;
		// Drags from 300 below to 300 above the credits frame's screen point, then counts frames
		// until the main menu returns.
		OTTTDScene.Run("drag " + p.x + " " + (p.y - 300f) + " " + p.x + " " + (p.y + 300f));
		while (Game.Screen == "credits" && dragged < 6000) { OTTTDScene.Run("wait 10"); dragged += 10; }
		Assert.Equal("mainMenu", Game.Screen);
		// The drag must save more than 60 frames. For example, 900 frames without a drag means the
		// dragged run must end within 839.
		Assert.True(dragged < frames - 60, dragged + " frames after the drag, " + frames + " without");
	}
}
