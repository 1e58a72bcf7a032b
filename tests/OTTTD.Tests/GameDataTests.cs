using Xunit;

public class GameDataTests
{
	static void openSlot(int slot)
	{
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
		GE_GameData.createDefaultWeaponForHero(hero, true);
		GE_GameData.createDefaultArmourForHero(hero);
		GE_GameData.addHeroToTeam(hero);
		GE_GameData.dataSave_heroTeam();
		GE_GameData.giveHeroCoins(300);
		GE_GameData.setCampaignLevelRecord("level01", 2);
		openSlot(1);
		GE_GameData.giveHeroCoins(5);

		Game.Restart();
		openSlot(0);

		GE_HeroDataFile loaded = GE_GameData.getHeroByName("Rex");
		Assert.NotNull(loaded);
		Assert.Equal(GE_HeroDataFile.ENUM_HeroClass.assault, loaded.heroClass);
		Assert.Equal(hero.equippedWpnID, loaded.equippedWpnID);
		Assert.NotNull(GE_GameData.getWeaponByID(loaded.equippedWpnID));
		Assert.NotNull(GE_GameData.getArmourByID(loaded.equippedArmourID));
		Assert.Equal(300, GE_GameData.getNumHeroCoins());
		Assert.Equal(2, GE_GameData.getCampaignLevelRecord("level01"));
	}

	[Fact]
	public void SpendingMoreThanIsHeldIsRefusedAndRecordsOnlyRise()
	{
		Game.Start();
		openSlot(0);
		GE_GameData.giveHeroCoins(50);
		GE_GameData.setGems(1);

		Assert.False(GE_GameData.spendHeroCoins(51));
		Assert.False(GE_GameData.spendGems(2));
		Assert.Equal(50, GE_GameData.getNumHeroCoins());
		Assert.Equal(1, GE_GameData.getNumGems());
		Assert.True(GE_GameData.spendHeroCoins(50));
		Assert.Equal(0, GE_GameData.getNumHeroCoins());

		GE_GameData.setCampaignLevelRecord("level02", 3);
		GE_GameData.setCampaignLevelRecord("level02", 1);
		Assert.Equal(3, GE_GameData.getCampaignLevelRecord("level02"));
		GE_GameData.setCampaignLevelRecord("level02", 0, true);
		Assert.Equal(0, GE_GameData.getCampaignLevelRecord("level02"));
	}
}
