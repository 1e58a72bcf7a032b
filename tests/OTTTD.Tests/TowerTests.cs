using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Towers in a campaign mission: tower sites, the radial build / maintenance menu, combat, tech unlock tips.
public class TowerTests
{
	// A continued game in slot A, saved by the game's own save code: a team, star records, a tech level.
	internal static void PrepareSlot(int techLevel, int teamSize)
	{
		Game.ContinuedSlot();
		for (int i = 0; i < teamSize; i++) GE_GameData.addHeroToTeam(GE_GameData.createNewHero((GE_HeroDataFile.ENUM_HeroClass)i));
		GE_GameData.dataSave_heroTeam();
		foreach (GE_LevelInfo lvl in GE_GameData.getCampaignLevels()) GE_GameData.setCampaignLevelRecord(lvl.prefabName, 3);
		GE_GameData.setTechLevel(techLevel, true);
	}

	// main menu -> START GAME -> slot A -> level -> briefing BEGIN -> loading -> gameplay, then the tower sites drop in.
	internal static void StartMission(string level)
	{
		Game.Tap("startGame");
		Game.Tap("proceed");
		Game.Tap("selectLevel", level);
		Game.Tap("rollout");
		// Polls in steps of 10 frames, at most 100 times; the assert below fails the test if
		// gameplay is never reached.
		for (int i = 0; i < 100 && Game.Screen != "gameplay"; i++) OTTTDScene.Run("wait 10");
		Assert.Equal("gameplay", Game.Screen);
		// Gives the tower sites time to drop in before any test looks for them.
		OTTTDScene.Run("wait 10");
	}

	static List<GE_BaseTower> Sites()
	{
		// The HQ tower is not a build site. The tests index this list, so they rely on getTowers
		// keeping a stable order.
		return GE_SubSys_UnitManager.instance.getTowers().Cast<GE_BaseTower>().Where(t => !t.isHQTower).ToList();
	}

	static int Money { get { return GE_GameMap.instance.buildMoney; } }

	[Fact]
	public void TechUnlockTipShowsTheTowerTheMissionUnlocks()
	{
		Game.Start();
		PrepareSlot(0, 1);
		StartMission("level01");

		UIO_TipBox tip = UI_Screen_Gameplay.instance._tipBox;
		Assert.True(tip != null);
		// The slot was prepared at tech level 0, so starting level01 is what raised it to 2.
		Assert.Equal(2, GE_GameData.getTechLevel());
		Assert.Contains(tip.GetComponentsInChildren<MGSpriteString>(), s => s.currentString == "PULSE CANNON");
		Assert.True(GE_Main.instance.isPaused());

		Game.Tap("closeTip");
		Assert.False(GE_Main.instance.isPaused());
	}

	[Fact]
	public void BuildingOnASiteSpendsTheCostUnlessLockedByTechLevelOrShortOfMoney()
	{
		Game.Start();
		PrepareSlot(2, 1);
		StartMission("level01");
		// Prepared at tech level 2 already, the mission unlocks nothing new, so no tip opens.
		Assert.True(UI_Screen_Gameplay.instance._tipBox == null);
		OTTTDScene.Run("wait 200");
		List<GE_BaseTower> sites = Sites();
		Assert.Equal(425, Money);

		Game.TapWorld(sites[0].transform.position);
		Game.Tap("buildTower", "gatling");
		// A gatling costs 150: 425 - 150 = 275.
		Assert.Equal(275, Money);
		OTTTDScene.Run("wait 200");
		Assert.Equal("gatling", sites[0].towerIDName);
		Assert.Equal(1, sites[0].getCurrentLevel());
		Assert.IsType<GE_TurretGatling>(sites[0].getWPN());
		Game.TapWorld(sites[0].transform.position);
		Assert.Contains("GATLING TOWER", Game.Shown());

		// rocket needs tech level 3: its button is a lock that builds nothing
		Game.TapWorld(sites[1].transform.position);
		Game.Tap("btnLocked", "rocket");
		OTTTDScene.Run("wait 200");
		Assert.Equal(275, Money);
		Assert.False(sites[1].hasInstallation());

		Game.TapWorld(sites[1].transform.position);
		Game.Tap("buildTower", "pulseCannon");
		// A pulse cannon costs 180: 275 - 180 = 95.
		Assert.Equal(95, Money);

		// 95 left, a gatling costs 150
		Game.TapWorld(sites[2].transform.position);
		Game.Tap("buildTower", "gatling");
		OTTTDScene.Run("wait 200");
		Assert.Equal(95, Money);
		Assert.False(sites[2].hasInstallation());
		// A refused build must leave no deployment queued on the site.
		Assert.True(sites[2].pendingDeployment == null);
		Assert.Equal("pulseCannon", sites[1].towerIDName);
		Assert.IsType<GE_TurretPulseCannon>(sites[1].getWPN());

		// each shot plays the pulse cannon's own sound, not looped
		AudioSource shot = null;
		for (int i = 0; i < 3000 && shot == null; i++)
		{
			OTTTDScene.Run("wait 1");
			shot = MGSoundManager.instance.getSoundObjByName("shot_pulseCannon").source;
		}
		Assert.True(shot != null && shot.isPlaying && !shot.loop);
	}

	[Fact]
	public void ABuiltTowerKillsEnemiesInRangeAndAClosedGunClamResistsItsShots()
	{
		Game.Start();
		PrepareSlot(5, 3);
		StartMission("level04");
		OTTTDScene.Run("wait 200");
		GE_BaseTower tower = Sites()[0];
		Game.TapWorld(tower.transform.position);
		Game.Tap("buildTower", "gatling");
		OTTTDScene.Run("wait 200");
		Assert.Equal(150f, tower.getWPN().physicalDamage);

		// first wave: crabs (120 health) fall to one physical shot, far from the HQ and the heroes
		int money = Money;
		GE_BaseEnemy crab = null;
		for (int i = 0; i < 3000 && crab == null; i++)
		{
			OTTTDScene.Run("wait 1");
			crab = GE_SubSys_UnitManager.instance.getEnemies().Cast<GE_BaseEnemy>().FirstOrDefault(e => e.name.StartsWith("crab(") && e.transform.position.z < 1000f);
		}
		Assert.NotNull(crab);
		float z = crab.transform.position.z;
		bool looped = false;
		for (int i = 0; i < 600 && !crab.isDead; i++)
		{
			// Sampled before each step, so z still holds the crab's last position while it was
			// alive.
			z = crab.transform.position.z;
			OTTTDScene.Run("wait 1");
			AudioSource loop = MGSoundManager.instance.getSoundObjByName("shot_gatling").source;
			// Or-ed over every frame, because the loop may already have stopped by the time the
			// crab dies.
			looped |= loop != null && loop.isPlaying && loop.loop;
		}
		Assert.True(crab.isDead);
		Assert.True(z > 0f);
		// At least the crab's bounty of 12. Other kills in the same frames can add more.
		Assert.True(Money >= money + 12);

		// the gatling's loop plays while it fires and stops once it has nothing left to fire at
		Assert.True(looped);
		AudioSource gatlingLoop = MGSoundManager.instance.getSoundObjByName("shot_gatling").source;
		for (int i = 0; i < 3000 && gatlingLoop.isPlaying; i++) OTTTDScene.Run("wait 1");
		Assert.False(gatlingLoop.isPlaying);

		// last wave: a gun clam shut while walking takes a tenth of the 150 damage
		GE_BaseEnemy clam = null;
		for (int i = 0; i < 6000 && clam == null; i++)
		{
			OTTTDScene.Run("wait 1");
			// The first clam that has taken any damage, caught on the frame of its first hit.
			clam = GE_SubSys_UnitManager.instance.getEnemies().Cast<GE_BaseEnemy>().FirstOrDefault(e => e is GE_EnemySC_GunClam && e.getHealthP() < 1f);
		}
		Assert.NotNull(clam);
		// Caught right after that first hit, 185 left means the hit took 15, a tenth of 150.
		Assert.Equal(185f, clam.getHealthP() * clam.healthBase, 1);
		for (int i = 0; i < 1200 && !clam.isDead; i++) OTTTDScene.Run("wait 1");
		Assert.True(clam.isDead);
	}

	[Fact]
	public void ABuiltTowerUpgradesSpecialisesRepairsAndSellsForMoney()
	{
		Game.Start();
		PrepareSlot(10, 7);
		StartMission("level12");
		OTTTDScene.Run("wait 200");
		GE_BaseTower tower = Sites()[0];
		Assert.Equal(700, Money);
		Game.TapWorld(tower.transform.position);
		Game.Tap("buildTower", "rocket");
		OTTTDScene.Run("wait 200");
		// Rocket costs 175, first upgrade 225, specialisation 250: 700 - 175 - 225 - 250 = 50.
		Assert.Equal(525, Money);

		Game.TapWorld(tower.transform.position);
		Game.Tap("upgradeTower");
		Assert.Equal(300, Money);
		OTTTDScene.Run("wait 200");
		Assert.Equal("rocket", tower.towerIDName);
		Assert.Equal(2, tower.getCurrentLevel());
		Assert.IsType<GE_TurretRocket>(tower.getWPN());

		// specialisation path C of the rocket: the anti air battery, which leaves ground enemies alone
		Game.TapWorld(tower.transform.position);
		// Paths are indexed from 0, so 2 is path C.
		Game.Tap("towerSpecialize", i => i.intVal == 2);
		Assert.Equal(50, Money);
		OTTTDScene.Run("wait 200");
		Assert.Equal("AABattery", tower.towerIDName);
		Assert.IsType<GE_TurretAABAttery>(tower.getWPN());
		Assert.False(tower.canHitGroundUnits);

		// upgrading the battery costs 200: refused with 50 (and what kills have brought since)
		Game.TapWorld(tower.transform.position);
		Game.Tap("upgradeTower");
		OTTTDScene.Run("wait 200");
		Assert.True(Money >= 50 && Money < 200);
		// Specialising restarts the tower at level 1, and the refused upgrade leaves it there.
		Assert.Equal(1, tower.getCurrentLevel());

		// enemies passing by damage it; once they have passed, a repair restores it for its cost
		for (int i = 0; i < 6000 && tower.getHealthP() == 1f; i++) OTTTDScene.Run("wait 1");
		Assert.True(tower.getHealthP() < 1f);
		// Samples health every 120 frames until two readings match, meaning nothing is hitting it
		// any more. Starting at -1 forces at least one wait.
		for (float hp = -1f; hp != tower.getHealthP(); OTTTDScene.Run("wait 120")) hp = tower.getHealthP();
		Game.TapWorld(tower.transform.position);
		int before = Money;
		// Read before the tap, while the tower is still damaged.
		int cost = (int)tower.getRepairCost();
		Game.Tap("repairTower");
		Assert.Equal(1f, tower.getHealthP());
		Assert.Equal(before - cost, Money);

		// selling gives back half of cost + costInc * level at full health
		Game.TapWorld(tower.transform.position);
		before = Money;
		Game.Tap("sellTower");
		// At full health, selling this battery returns 75.
		Assert.Equal(before + 75, Money);
		Assert.False(tower.hasInstallation());
		Assert.True(tower.getWPN() == null);
	}
}
