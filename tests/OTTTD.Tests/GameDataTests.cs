using Xunit;

public class GameDataTests
{
	static void openSlot(int slot)
	{
		// Lists are cleared first, so a slot opened after another never keeps the other's heroes
		// or items.
		GE_GameData.clearListsAndDictionaries();
		MGLocalStorage.setSaveSlot(slot);
		GE_GameData.loadCoreValuesOnCurrentSlot();
		GE_GameData.dataLoad_heroTeam();
		GE_GameData.dataLoad_wpnInventory();
		GE_GameData.dataLoad_armourInventory();
	}

	[Fact]
	public void ASlotsTeamInventoriesCoinsAndRecordsSurviveARestart()
	{
		Game.Start();
		openSlot(0);
		GE_HeroDataFile hero = GE_GameData.createNewHero(GE_HeroDataFile.ENUM_HeroClass.assault, "Rex");
		hero.giveXP(3000);
		hero.addSkillBySkillName("endurance");
		GE_GameData.createDefaultWeaponForHero(hero, true);
		GE_GameData.createDefaultArmourForHero(hero);
		GE_GameData.addHeroToTeam(hero);
		GE_GameData.dataSave_heroTeam();
		GE_GameData.giveHeroCoins(300);
		GE_GameData.setCampaignLevelRecord("level01", 2);

		// Restart keeps the saves but resets the statics, so everything below is read back from
		// storage.
		Game.Restart();
		// Slot 1 must come up empty: what was written went to slot 0 only.
		openSlot(1);
		Assert.Empty(GE_GameData.getHeroTeam());
		Assert.Equal(0, GE_GameData.getNumHeroCoins());
		openSlot(0);

		GE_HeroDataFile loaded = GE_GameData.getHeroByName("Rex");
		Assert.NotNull(loaded);
		Assert.Equal(GE_HeroDataFile.ENUM_HeroClass.assault, loaded.heroClass);
		Assert.Equal(3000, loaded.xp);
		Assert.Equal(hero.equippedAbilityID_A, loaded.equippedAbilityID_A);
		// Checks only that endurance is among the skill keys; other skills may sit beside it.
		Assert.Equal(new[] { "endurance" }, new System.Collections.Generic.List<string>(loaded.skillRanks.Keys).FindAll(k => k == "endurance"));
		Assert.Equal(hero.equippedWpnID, loaded.equippedWpnID);
		Assert.NotNull(GE_GameData.getWeaponByID(loaded.equippedWpnID));
		Assert.NotNull(GE_GameData.getArmourByID(loaded.equippedArmourID));
		Assert.Equal(300, GE_GameData.getNumHeroCoins());
		Assert.Equal(2, GE_GameData.getCampaignLevelRecord("level01"));
	}

	[Fact]
	public void ALevelRecordOnlyRisesUnlessForced()
	{
		Game.Start();
		openSlot(0);
		GE_GameData.setCampaignLevelRecord("level02", 3);
		// A lower record does not overwrite 3; the third argument forces it down to 0.
		GE_GameData.setCampaignLevelRecord("level02", 1);
		Assert.Equal(3, GE_GameData.getCampaignLevelRecord("level02"));
		GE_GameData.setCampaignLevelRecord("level02", 0, true);
		Assert.Equal(0, GE_GameData.getCampaignLevelRecord("level02"));
	}

	// The names the skill trees of UI_Screen_ManageTeam ask the factories for.
	static readonly string[] actives = { "airSupport", "antirealityBlast", "automark", "badPotion", "berserk", "berserkWave", "cloak", "cloakingField", "clone", "cripplingBlast", "deathpocalypse", "defenderDrone", "disruptionField", "electrobomb", "firebomb", "firemine", "fragbomb", "healWave", "jetpack", "landmine", "markEnemy", "quantumField", "rebounder", "remoteRepair", "repairWave", "rocketHell", "ruin", "satCannon", "shieldDeploy", "shieldWave", "shockWave", "superStrike", "ultratower" };
	static readonly string[] passives = { "advancedRunner", "antiAir", "autoClone", "autoShield", "backstab", "blackhat", "bombWhisperer", "bulletVest", "currentMaster", "deadshot", "endurance", "energyAdept", "farSight", "fieldMedic", "fieldProfessor", "fireAdept", "fireproof", "flameVest", "frontLine", "gotBack", "hqDefender", "hqGuideAssist", "impactAdept", "incendiaryGibs", "mechanic", "mgAdept", "nowhereToRun", "ouroboros", "pistolGenius", "pointBlank", "quickFoot", "rapidHealing", "reloadAdept", "repairRange", "sabotage", "sharpShooter", "shockVest", "sneak", "surgeArrest", "thickSkin", "ultramechanic", "unstable", "vengeance" };

	[Fact]
	public void EverySkillTreeNameGetsItsClassFromTheFactories()
	{
		// A name that gives no object fails with that name as the message.
		foreach (string name in actives)
			Assert.True(GE_GameData.getActiveAbilityByName(name, false) != null, name);
		foreach (string name in passives)
			Assert.True(GE_GameData.getPassiveSkillByName(name, false) != null, name);
		// Every class's ability list may name only abilities that appear in actives.
		foreach (GE_HeroDataFile.ENUM_HeroClass c in System.Enum.GetValues(typeof(GE_HeroDataFile.ENUM_HeroClass)))
			foreach (string name in GE_GameData.getAbilitiesListByClass(c).Keys)
				Assert.Contains(name, actives);
	}
}
