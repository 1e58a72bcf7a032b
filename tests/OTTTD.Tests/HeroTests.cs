/*
 * End-to-end xUnit tests that drive the game through its own UI handlers and scene command runner
 * to check how heroes deploy, move, fight, use skills, die and gain XP in a level. Each test
 * starts the game, builds slot 0 with prepareSlot, writes it with save, enters a level through
 * beginLevel1, then finds the spawned units by hero name with heroOf. Saving has to come before
 * beginLevel1 so the prepared team is in storage when slot 0 is chosen from the menu. Game time
 * moves on only through "wait" commands, so every position, timer and flag is checked after an
 * explicit wait.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HeroTests
{
	/// <summary>
	/// Both properties query the unit manager again on every read, so a loop that reads them sees
	/// units spawned or removed since the last read.
	/// </summary>
	static List<GE_BaseUnit> heroes { get { return GE_SubSys_UnitManager.instance.getHeroes(); } }
	static List<GE_BaseUnit> enemies { get { return GE_SubSys_UnitManager.instance.getEnemies(); } }

	// A continued game on slot 0, saved by the game's own save code: the heroes join the team (and its free active slots) in order,
	// each with its default weapon and armour and the given skills trained.
	static List<GE_HeroDataFile> prepareSlot(int inGems, params GE_HeroDataFile.ENUM_HeroClass[] classes)
	{
		// The slot is marked continued and its core values are loaded before any record, gem or
		// hero is set on it.
		Game.ContinuedSlot();
		GE_GameData.loadCoreValuesOnCurrentSlot();
		GE_GameData.setCampaignLevelRecord("tutorial", 3);
		// inGems is the whole balance for the slot; the revive test passes 1 so that one revive
		// spends it down to 0.
		GE_GameData.setGems(inGems);
		List<GE_HeroDataFile> team = new List<GE_HeroDataFile>();
		foreach (GE_HeroDataFile.ENUM_HeroClass c in classes)
		{
			// Each hero is added to the team before its default weapon and armour are created for
			// it; the list keeps the class order given.
			GE_HeroDataFile hero = GE_GameData.createNewHero(c);
			GE_GameData.addHeroToTeam(hero);
			GE_GameData.createDefaultWeaponForHero(hero, true);
			GE_GameData.createDefaultArmourForHero(hero);
			team.Add(hero);
		}
		return team;
	}

	static void save()
	{
		// The team, weapon inventory and armour inventory are written first, and
		// MGLocalStorage.saveAll is called last.
		GE_GameData.dataSave_heroTeam();
		GE_GameData.dataSave_wpnInventory();
		GE_GameData.dataSave_armourInventory();
		MGLocalStorage.saveAll();
	}

	// main menu → START GAME → slot 0 → the level → briefing → BEGIN, then the heroes' drop; closes the tech tip if one shows.
	static void beginLevel1(string inLevel = "level01")
	{
		Game.Tap("startGame");
		// The filter picks the proceed button whose intVal is 0, that is, the button for slot 0.
		Game.Tap("proceed", i => i.intVal == 0);
		Assert.Equal("levelSelect", Game.Screen);
		// The skill-unlock popup does not always show, so it is closed only when its handler
		// exists.
		if (Game.HasHandler("CloseSkillUnlockPopup")) Game.Tap("CloseSkillUnlockPopup");
		Game.Tap("selectLevel", inLevel);
		Assert.Equal("missionView", Game.Screen);
		Game.Tap("rollout");
		// The wait lets the level load before the screen is checked.
		OTTTDScene.Run("wait 300");
		Assert.Equal("gameplay", Game.Screen);
		if (UI_Screen_Gameplay.instance._tipBox != null) Game.Tap("closeTip");
		OTTTDScene.Run("wait 240");
	}

	static GE_BaseHero heroOf(GE_HeroDataFile inData)
	{
		// First throws when no deployed hero has this name, which fails the test; the match
		// assumes hero names are unique within the team.
		return heroes.Cast<GE_BaseHero>().First(h => h.datafile.heroName == inData.heroName);
	}

	[Fact]
	public void HeroesDeployFromTheActiveSlotsWithTheirEquipmentButNotDeadOrBenched()
	{
		Game.Start();
		List<GE_HeroDataFile> team = prepareSlot(0, GE_HeroDataFile.ENUM_HeroClass.engineer, GE_HeroDataFile.ENUM_HeroClass.assault,
			GE_HeroDataFile.ENUM_HeroClass.recon, GE_HeroDataFile.ENUM_HeroClass.saboteur);
		// The recon is killed before saving; the assertions below expect only the engineer and the
		// assault on the field.
		team[2].KillHero(false);
		save();
		beginLevel1();

		// Ordering by "is engineer" puts the engineer first whatever order the heroes spawned in,
		// so the comparison does not depend on spawn order.
		Assert.Equal(new[] { "engineer", "assault" }, heroes.Cast<GE_BaseHero>().Select(h => h.datafile.heroClass.ToString()).OrderByDescending(n => n == "engineer").ToArray());
		GE_BaseHero engineer = heroOf(team[0]);
		Assert.Equal(0f, engineer.groundPosition.y);
		Assert.True((engineer.groundPosition - new Vector3(-150f, 0f, -900f)).magnitude < 1f);
		Assert.Equal(GE_GameData.getWeaponByID(team[0].equippedWpnID).prefabName, engineer.getWPN().weaponName);
		Assert.NotNull(engineer.heroCard);
		Assert.Equal(1f, engineer.getHealthP());
		Assert.Equal("ultratower", engineer.getActiveAbilities()[0].skillName);
		// The dead flag on the recon's game data is still set after the level has started.
		Assert.True(GE_GameData.getHeroByName(team[2].heroName).IsDead);
	}

	[Fact]
	public void TappedHeroWalksToTheTappedPoint()
	{
		Game.Start();
		List<GE_HeroDataFile> team = prepareSlot(0, GE_HeroDataFile.ENUM_HeroClass.engineer, GE_HeroDataFile.ENUM_HeroClass.assault);
		save();
		beginLevel1();
		GE_BaseHero engineer = heroOf(team[0]);
		GE_BaseHero assault = heroOf(team[1]);

		// Tapping the hero's hit location selects it; the next tap on open ground orders the move.
		Game.TapWorld(engineer.hitLoc.transform.position);
		Assert.Equal(new GE_BaseUnit[] { engineer }, GE_SubSys_UnitManager.instance.getSelectedUnits());
		Vector3 point = new Vector3(-150f, 0f, -600f);
		Game.TapWorld(point);
		OTTTDScene.Run("wait 360");
		// The 40-unit tolerance allows for the hero stopping short of the exact point.
		Assert.True((engineer.groundPosition - point).magnitude < 40f, "engineer at " + engineer.groundPosition);
		// The assault was not selected, so it should still be at its drop point.
		Assert.True((assault.groundPosition - new Vector3(0f, 0f, -900f)).magnitude < 1f);

		// the portrait card selects too
		Game.Tap("selectHeroFromPortait", i => i.intVal == 1);
		// intVal 1 picks the second portrait, which belongs to the assault.
		Assert.Equal(new GE_BaseUnit[] { assault }, GE_SubSys_UnitManager.instance.getSelectedUnits());
	}

	[Fact]
	public void HeroShootsAndKillsAnEnemyInRange()
	{
		Game.Start();
		List<GE_HeroDataFile> team = prepareSlot(0, GE_HeroDataFile.ENUM_HeroClass.assault, GE_HeroDataFile.ENUM_HeroClass.engineer);
		save();
		beginLevel1();
		GE_BaseHero assault = heroOf(team[0]);

		Game.TapWorld(assault.hitLoc.transform.position);
		// The assault is sent to (0, 0, 500), up the field.
		Game.TapWorld(new Vector3(0f, 0f, 500f));
		int spawned = 0, killedUpField = 0;
		List<GE_BaseUnit> seen = new List<GE_BaseUnit>();
		// At most 90 waits of 30, stopping at the first kill.
		for (int i = 0; i < 90 && killedUpField == 0; i++)
		{
			OTTTDScene.Run("wait 30");
			foreach (GE_BaseUnit e in enemies)
				if (!seen.Contains(e)) { seen.Add(e); spawned++; }
			// Unity's overloaded == makes a destroyed enemy equal null, so enemies that were
			// destroyed count as killed too.
			killedUpField = seen.Count(e => e == null || e.isDead);
			// Every live enemy must stay on positive z, that is, none may get past the hero's
			// post.
			Assert.True(enemies.All(e => e.groundPosition.z > 0f), "an enemy got past the hero");
		}
		Assert.True(killedUpField > 0, "no enemy killed; spawned " + spawned);
		// The hero must be within its weapon's range of the point it was sent to.
		Assert.True(assault.getWPN().range >= (assault.groundPosition - new Vector3(0f, 0f, 500f)).magnitude);

		// of two enemies in its range, the one it picks next is the nearer
		for (int i = 0; i < 90 && enemies.Count(e => !e.isDead) < 2; i++) OTTTDScene.Run("wait 10");
		GE_BaseUnit[] pair = enemies.Where(e => !e.isDead).Take(2).ToArray();
		// Two live enemies are moved 100 and 200 units to the hero's +x side.
		pair[0].transform.position = assault.groundPosition + new Vector3(100f, 0f, 0f);
		pair[1].transform.position = assault.groundPosition + new Vector3(200f, 0f, 0f);
		// Clearing the target makes the hero choose again from the two enemies in range.
		assault.setAggressionTargetNull();
		OTTTDScene.Run("wait 70");
		Assert.Same(pair[0], assault.getAggressionTarget());
	}

	[Fact]
	public void TargetedAbilityDoesItsEffectWhereTappedThenCoolsDown()
	{
		Game.Start();
		List<GE_HeroDataFile> team = prepareSlot(0, GE_HeroDataFile.ENUM_HeroClass.engineer, GE_HeroDataFile.ENUM_HeroClass.saboteur);
		save();
		beginLevel1();
		GE_BaseHero saboteur = heroOf(team[1]);
		GE_BaseActiveAbility landmine = saboteur.getActiveAbilities()[0];
		Assert.Equal("landmine", landmine.skillName);
		// The landmine needs a target point, so tapping its card only preps it.
		Assert.True(landmine.requiresTarget);
		// A timerP of 1 means the ability starts fully charged.
		Assert.Equal(1f, landmine.timerP);

		// The filter picks the prep button on the saboteur's first ability card.
		Game.Tap("prepAbility", i => i.parentObj == saboteur.heroCard.abilityCardA);
		Assert.True(landmine.activeEffectIsPrepped);
		Vector3 point = new Vector3(-200f, 0f, -300f);
		Game.TapWorld(point);
		Assert.False(landmine.activeEffectIsPrepped);
		// Using the ability restarts its timer from near 0.
		Assert.True(landmine.timerP < 0.1f);
		OTTTDScene.Run("wait 120");
		// Mines are compared on the ground plane, ignoring their height, within 30 units of the
		// tapped point.
		Assert.Contains(Object.FindObjectsOfType<GE_LandMine>(), m => (new Vector3(m.transform.position.x, 0f, m.transform.position.z) - point).magnitude < 30f);

		// cooling down, the card does nothing; the cooldown refills with time
		float was = landmine.timerP;
		Game.Tap("prepAbility", i => i.parentObj == saboteur.heroCard.abilityCardA);
		Assert.False(landmine.activeEffectIsPrepped);
		OTTTDScene.Run("wait 120");
		Assert.True(landmine.timerP > was);
	}

	[Fact]
	public void PassiveSkillChangesItsHerosStat()
	{
		Game.Start();
		// Two engineers are used so the first, without the skill, gives the base range to compare
		// against.
		List<GE_HeroDataFile> team = prepareSlot(0, GE_HeroDataFile.ENUM_HeroClass.engineer, GE_HeroDataFile.ENUM_HeroClass.engineer);
		team[1].addSkillBySkillName("farSight", 5);
		save();
		beginLevel1();

		float plain = heroOf(team[0]).getWPN().range;
		// Range scales by 1 + value × level; for example, with a per-level value of 0.1, five
		// levels give the base range × 1.5. The check uses 3 decimal places.
		Assert.Equal(plain * (1f + GE_GameConst.getSkillVal_farSight() * 5), heroOf(team[1]).getWPN().range, 3);
	}

	[Fact]
	public void HeroLeftInTheEnemiesPathFallsIsSavedDeadAndRevivedForAGem()
	{
		Game.Start();
		// One gem, the cost of the revive at the end.
		List<GE_HeroDataFile> team = prepareSlot(1, GE_HeroDataFile.ENUM_HeroClass.engineer, GE_HeroDataFile.ENUM_HeroClass.assault);
		// Records for level01 and level02 are set before level03 is entered.
		GE_GameData.setCampaignLevelRecord("level01", 3);
		GE_GameData.setCampaignLevelRecord("level02", 3);
		save();
		beginLevel1("level03");
		GE_BaseHero engineer = heroOf(team[0]);

		// BRING IT, and the engineer walks to where the enemies come in and is left there
		Game.Tap("beginMission");
		Game.TapWorld(engineer.hitLoc.transform.position);
		OTTTDScene.Run("wait 100");
		// The engineer is left at (0, 0, 1100), where the enemies come in.
		Game.TapWorld(new Vector3(0f, 0f, 1100f));
		// Game time runs six times faster so the engineer falls within the loop's 300 waits.
		GE_Main.instance.debugTimeScaleMultiplier = 6f;
		for (int i = 0; i < 300 && !engineer.isDead; i++) OTTTDScene.Run("wait 10");
		Assert.True(engineer.isDead);
		OTTTDScene.Run("wait 400");
		Assert.NotNull(UI_Screen_Gameplay.instance._deadHeroFrame);
		GE_HeroDataFile stored = new GE_HeroDataFile();
		// The hero's stored record, under "heroTeam_slot" plus its team index, is read back to
		// show the death was saved during the mission.
		stored.deserializeData(MGLocalStorage.getString("heroTeam_slot" + team[0].teamIndex));
		Assert.True(stored.IsDead);
		Game.Tap("closeHeroDiedPopup");

		Game.Tap("pauseGame");
		Game.Tap("quit");
		OTTTDScene.Run("wait 300");
		Game.Tap("goTeamManagement");
		Assert.Equal("manageTeam", Game.Screen);
		Assert.Contains("KIA", Game.Shown());
		Game.Tap("reviveHero", engineer.datafile.heroName);
		// The revive spent the slot's single gem.
		Assert.Equal(0, GE_GameData.getNumGems());
		// The stored record is read again to show the revive was saved.
		stored.deserializeData(MGLocalStorage.getString("heroTeam_slot" + team[0].teamIndex));
		Assert.False(stored.IsDead);
	}

	static Vector3 cardPoint(GE_BaseHero inHero)
	{
		// The card's world position is projected through the UI camera into the screen coordinates
		// the drag command takes.
		return OTTTDScene.main.menuSystem.uiCam.WorldToScreenPoint(inHero.heroCard.transform.position);
	}

	[Fact]
	public void DraggingAcrossPortraitsSelectsBothHeroesWhoSpreadAroundTheTappedPoint()
	{
		Game.Start();
		List<GE_HeroDataFile> team = prepareSlot(0, GE_HeroDataFile.ENUM_HeroClass.engineer, GE_HeroDataFile.ENUM_HeroClass.assault);
		save();
		beginLevel1();
		GE_BaseHero engineer = heroOf(team[0]);
		GE_BaseHero assault = heroOf(team[1]);

		Vector3 a = cardPoint(engineer), b = cardPoint(assault);
		// Dragging from the engineer's card to the assault's card passes over both portraits.
		OTTTDScene.Run("drag " + a.x + " " + a.y + " " + b.x + " " + b.y);
		// Selection order follows the drag: engineer first, then assault.
		Assert.Equal(new GE_BaseUnit[] { engineer, assault }, GE_SubSys_UnitManager.instance.getSelectedUnits());

		// each takes its own place on a circle round the point
		Vector3 point = new Vector3(-100f, 0f, -600f);
		Game.TapWorld(point);
		// The engineer's target is 38 units to +x of the point and the assault's 38 units to −x,
		// each within 2 units.
		Assert.True((engineer.targetPosition - (point + new Vector3(38f, 0f, 0f))).magnitude < 2f, "engineer sent to " + engineer.targetPosition);
		Assert.True((assault.targetPosition - (point + new Vector3(-38f, 0f, 0f))).magnitude < 2f, "assault sent to " + assault.targetPosition);
		OTTTDScene.Run("wait 360");
		Assert.True((engineer.groundPosition - point).magnitude < 60f, "engineer at " + engineer.groundPosition);
		Assert.True((assault.groundPosition - point).magnitude < 60f, "assault at " + assault.groundPosition);
		// After arriving, the two heroes stay more than 40 units apart rather than stacking on one
		// spot.
		Assert.True((engineer.groundPosition - assault.groundPosition).magnitude > 40f);
	}

	[Fact]
	public void DoubleTapOnAPortraitCentresTheMapOnItsHero()
	{
		Game.Start();
		List<GE_HeroDataFile> team = prepareSlot(0, GE_HeroDataFile.ENUM_HeroClass.engineer, GE_HeroDataFile.ENUM_HeroClass.assault);
		save();
		beginLevel1();
		GE_BaseHero assault = heroOf(team[1]);
		Camera cam = GE_GameMap.instance.mapCamera;
		// The hero counts as centred when its screen point is within 384 px of x 512 and within
		// 288 px of y 384.
		System.Func<bool> nearCentre = () => { Vector3 p = cam.WorldToScreenPoint(assault.transform.position); return Mathf.Abs(p.x - 512f) < 384f && Mathf.Abs(p.y - 384f) < 288f; };

		// Dragging the map first moves the hero away from the centre.
		OTTTDScene.Run("drag 500 600 500 100");
		OTTTDScene.Run("wait 60");
		Assert.False(nearCentre());

		// one tap selects without moving the map
		Game.Tap("selectHeroFromPortait", i => i.intVal == 1);
		OTTTDScene.Run("wait 120");
		Assert.Equal(new GE_BaseUnit[] { assault }, GE_SubSys_UnitManager.instance.getSelectedUnits());
		Assert.False(nearCentre());

		// Two taps in a row form the double tap that centres the map.
		Game.Tap("selectHeroFromPortait", i => i.intVal == 1);
		Game.Tap("selectHeroFromPortait", i => i.intVal == 1);
		OTTTDScene.Run("wait 120");
		Assert.True(nearCentre(), "hero at " + cam.WorldToScreenPoint(assault.transform.position));
		Assert.Equal(new GE_BaseUnit[] { assault }, GE_SubSys_UnitManager.instance.getSelectedUnits());
	}

	[Fact]
	public void MissionEndGivesEachDeployedHeroTheMissionsXPSavedAndShowsALevelUp()
	{
		Game.Start();
		List<GE_HeroDataFile> team = prepareSlot(0, GE_HeroDataFile.ENUM_HeroClass.engineer, GE_HeroDataFile.ENUM_HeroClass.assault,
			GE_HeroDataFile.ENUM_HeroClass.recon, GE_HeroDataFile.ENUM_HeroClass.saboteur);
		// The assault starts with the XP from table entry 3, which the level assertions below put
		// at level 4.
		int assaultXP = GE_GameData.xpLookupTable[3];
		team[1].giveXP(assaultXP);
		save();
		beginLevel1();
		Game.Tap("beginMission");
		GE_Main.instance.debugTimeScaleMultiplier = 6f;
		// Up to 600 waits at six-times speed, stopping once the mission ends; the HQ must have
		// survived.
		for (int i = 0; i < 600 && GE_Main.instance.missionRunning(); i++) OTTTDScene.Run("wait 10");
		Assert.False(GE_SubSys_UnitManager.instance.getHQ().isDead);
		// Up to 150 waits for the XP button to appear, then a further wait before it is tapped.
		for (int i = 0; i < 150 && !Game.HasHandler("setCharactersGainXP"); i++) OTTTDScene.Run("wait 10");
		OTTTDScene.Run("wait 120");
		Game.Tap("setCharactersGainXP");
		OTTTDScene.Run("wait 200");

		int xp = GE_GameMap.instance.XpToGive;
		// The mission XP must not push the assault past table entry 4, so it gains XP without a
		// new level.
		Assert.True(xp > 0 && assaultXP + xp < GE_GameData.xpLookupTable[4]);
		// The team is reloaded from storage, so the values checked below are the saved ones.
		GE_GameData.dataLoad_heroTeam();
		// The engineer, assault and recon deployed and each gained xp; the saboteur was benched
		// and keeps 0.
		Assert.Equal(new[] { xp, assaultXP + xp, xp, 0 }, team.Select(h => GE_GameData.getHeroByName(h.heroName).xp).ToArray());
		// The two fresh deployed heroes reach level 3, the assault stays at 4, and the benched
		// saboteur stays at 1.
		Assert.Equal(new[] { 3, 4, 3, 1 }, team.Select(h => GE_GameData.getHeroByName(h.heroName).HeroLevel).ToArray());

		// a cell for each deployed hero: the fresh heroes cross a level, the assault stays on its own
		UIO_HeroXpGainCell[] cells = Object.FindObjectsOfType<UIO_HeroXpGainCell>();
		// Finds the cell for the named hero and reads its child sprite string called "levelUp",
		// including inactive children.
		System.Func<string, string> label = name => cells.Single(c => c.heroData.heroName == name).GetComponentsInChildren<MGSpriteString>(true).Single(l => l.gameObject.name == "levelUp").currentString;
		Assert.Equal(3, cells.Length);
		Assert.Equal("LEVEL UP", label(team[0].heroName));
		Assert.Equal("XP", label(team[1].heroName));
		Assert.Equal("LEVEL UP", label(team[2].heroName));
	}

	[Fact]
	public void AbilityCardFillsWithTheCooldownAndIsReadyOnceFull()
	{
		Game.Start();
		List<GE_HeroDataFile> team = prepareSlot(0, GE_HeroDataFile.ENUM_HeroClass.engineer, GE_HeroDataFile.ENUM_HeroClass.assault);
		save();
		beginLevel1();
		GE_BaseHero assault = heroOf(team[1]);
		UIO_ActiveAbilityCard card = assault.heroCard.abilityCardA;
		GE_BaseActiveAbility shockWave = card.ability;
		// Single fails the test unless the card holds exactly one fill sprite.
		UIO_FilledSprite fill = card.GetComponentsInChildren<UIO_FilledSprite>(true).Single();
		// The icon's tint is read from the first vertex colour of its mesh.
		System.Func<Color> icon = () => card.effectIcon.GetComponent<MeshFilter>().mesh.colors[0];
		Assert.Equal("shockWave", shockWave.skillName);
		Assert.Equal(1f, fill.FillAmount);

		Game.Tap("executeAbility", i => i.parentObj == card);
		// Using the ability empties the card's fill almost at once.
		Assert.True(fill.FillAmount < 0.05f);
		Assert.Equal(Color.gray, icon());

		// half way through the cooldown the card is half filled, and a tap does not use the ability again
		GE_Main.instance.debugTimeScaleMultiplier = 6f;
		// At six-times speed this wait is expected to reach half the cooldown.
		OTTTDScene.Run("wait 290");
		// The half fill is checked to one decimal place, then matched to timerP to three.
		Assert.Equal(0.5f, fill.FillAmount, 1);
		Assert.Equal(shockWave.timerP, fill.FillAmount, 3);
		Game.Tap("executeAbility", i => i.parentObj == card);
		// timerP still above 0.5 shows the tap did not restart the cooldown.
		Assert.True(shockWave.timerP > 0.5f);
		Assert.Equal(Color.gray, icon());

		// The remaining wait completes the cooldown: the card is full again and the icon turns
		// white.
		OTTTDScene.Run("wait 320");
		Assert.Equal(1f, fill.FillAmount);
		Assert.Equal(Color.white, icon());
	}

	[Fact]
	public void AutoShieldShieldsItsHeroOnceItsHealthFallsUnderAQuarter()
	{
		Game.Start();
		List<GE_HeroDataFile> team = prepareSlot(0, GE_HeroDataFile.ENUM_HeroClass.engineer, GE_HeroDataFile.ENUM_HeroClass.assault);
		team[1].addSkillBySkillName("autoShield", 1);
		save();
		beginLevel1();
		GE_BaseHero assault = heroOf(team[1]);

		// Taking 70% of the health read now leaves 30%, above a quarter, so no shield yet.
		assault.dealDamage(assault.getHealth() * 0.7f, GE_GameConst.dmgType.physical, null);
		OTTTDScene.Run("wait 1");
		Assert.False(assault.hasShield());

		// A second hit of a fifth of getHealth: if that is the current 30%, 24% remains, and the
		// test checks it is under 0.25.
		assault.dealDamage(assault.getHealth() * 0.2f, GE_GameConst.dmgType.physical, null);
		OTTTDScene.Run("wait 1");
		Assert.True(assault.hasShield());
		float health = assault.getHealthP();
		Assert.True(health < 0.25f);
		// While shielded, even a huge hit leaves the hero alive and its health unchanged.
		assault.dealDamage(100000f, GE_GameConst.dmgType.physical, null);
		Assert.False(assault.isDead);
		Assert.Equal(health, assault.getHealthP());
	}
}
