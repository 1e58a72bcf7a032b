using System.Linq;
using UnityEngine;
using Xunit;

// A mission's HQ (health bar, defence tower) and its messages.
public class MissionTests
{
	static GE_HeroCorpHQ HQ { get { return GE_SubSys_UnitManager.instance.getHQ(); } }

	[Fact]
	public void MessagesShowAndTheHQHealthBarFollowsTheHQ()
	{
		LevelTests.StartLevelOne(true); // the engineer lies dead: nothing stops the crabs
		Assert.True(HQ.hqTower == null); // no HQ defence before level 6
		UIO_HQHealthBar bar = UI_Screen_Gameplay.instance.GetComponentsInChildren<UIO_HQHealthBar>(true).Single();
		MGSpriteString msg = UI_Screen_Gameplay.instance.GetComponentsInChildren<MGSpriteString>(true).Single(s => s.name == "HUD msg");

		// the first wave's message from the mission file shows on the HUD line
		Game.Tap("beginMission");
		OTTTDScene.Run("wait 30");
		Assert.True(msg.gameObject.activeInHierarchy);
		Assert.Equal("Steamcrust forces incoming. Protect the HQ!", msg.currentString);

		// the HQ logo's ring follows the HQ's health as the enemies hit it
		LevelTests.RunUntil(() => HQ.getHealthP() < 0.9f);
		// One more frame lets the bar catch up with the HQ's new health.
		OTTTDScene.Run("wait 1");
		Assert.True(bar.gameObject.activeInHierarchy);
		// The ring's fill equals the HQ's health fraction, from 0 to 1.
		Assert.Equal(HQ.getHealthP(), bar.GetComponentsInChildren<UIO_FilledSprite>(true).Single().FillAmount);
	}

	[Fact]
	public void TheHQDefenceTowerOfLevelSixShootsEnemiesNearTheHQ()
	{
		Game.Start();
		TowerTests.PrepareSlot(10, 7);
		foreach (GE_HeroDataFile hero in GE_GameData.getHeroTeam().Values) hero.KillHero(true); // no hero defends the HQ
		GE_GameData.dataSave_heroTeam();
		TowerTests.StartMission("level06");
		OTTTDScene.Run("wait 200");
		GE_BaseTower tower = HQ.hqTower;
		Assert.True(tower.isHQTower);
		Assert.IsType<GE_TurretGatling>(tower.getWPN());
		Assert.Empty(GE_SubSys_UnitManager.instance.getHeroes());

		// nothing else is built: the first crab falls to the HQ's gatling on its way in, before it reaches the HQ
		Game.Tap("beginMission");
		// Waits up to 600 frames for the first enemy to appear.
		LevelTests.RunUntil(() => GE_SubSys_UnitManager.instance.getEnemies().Count > 0, 600);
		GE_BaseEnemy crab = (GE_BaseEnemy)GE_SubSys_UnitManager.instance.getEnemies()[0];
		float distance = float.MaxValue;
		// distance keeps the last value measured while the crab lived. Unity's == also treats a
		// destroyed crab as null.
		LevelTests.RunUntil(() => { if (crab == null || crab.isDead) return true; distance = Vector3.Distance(crab.transform.position, HQ.transform.position); return false; });
		// The crab must fall at least 300 units from the HQ and within the gatling's reach, with
		// 100 units to spare, while the HQ stays at full health.
		Assert.InRange(distance, 300f, tower.getWPN().range + 100f);
		Assert.Equal(1f, HQ.getHealthP());
	}
}
