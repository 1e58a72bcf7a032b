/*
 * Runs the team screens from level select on a prepared save slot. Each test hires heroes and sets
 * coins, gems or records in a prepare action, opens the team screen, and taps active interactions
 * chosen by handler name and an optional filter. It then checks both the live game data and what
 * storage holds. savedHero reads a hero back from its stored string, so assertions on it prove a
 * change was saved, not only shown. Small helpers map an interaction to its list item, weapon,
 * armour or skill node.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Manage team, shop (iAP) and encyclopedia, reached from the main menu through a continued save slot.
public class TeamTests : IDisposable
{
	// the chosen save slot is static in the game: leave it unchosen, as a fresh start of the program has it
	public void Dispose()
	{
		// xUnit disposes the class instance after each test, so every test in this class ends with
		// the slot unchosen.
		MGLocalStorage.setSaveSlot(-1);
	}

	/// <summary>
	/// Fails at once if the team screen did not open, before any later tap reports a missing
	/// handler.
	/// </summary>
	static void startInTeam(Action prepareSlot)
	{
		Game.StartInLevelSelect(prepareSlot);
		tap("goTeamManagement");
		Assert.Equal("manageTeam", Game.Screen);
	}

	/// <summary>
	/// The tests assert a null result to show that a control is absent or hidden.
	/// </summary>
	static MGUIInteraction find(string handler, Func<MGUIInteraction, bool> where = null)
	{
		return Game.FindActive(handler, where);
	}

	// Taps the active object on the open screen whose interaction calls the handler (and matches).
	static void tap(string handler, Func<MGUIInteraction, bool> where = null)
	{
		MGUIInteraction ui = find(handler, where);
		// A missing handler fails here with the handler and screen named, instead of as a null
		// reference inside TapOn.
		Assert.True(ui != null, "nothing to tap for " + handler + " on " + Game.Screen);
		Game.TapOn(ui);
	}

	static UIO_ListItem listItem(MGUIInteraction i)
	{
		// The list item is either the callback's target or the interaction's parent object. as
		// yields null for other types, so ?? falls back to the parent; if both fail, the result is
		// null.
		return (i.callback.Target as UIO_ListItem) ?? (i.parentObj as UIO_ListItem);
	}

	static bool isWeapon(MGUIInteraction i, string inPrefab)
	{
		UIO_ListItem item = listItem(i);
		// An interaction without a list item or weapon data simply does not match, rather than
		// throwing.
		return item != null && item.wpnData != null && item.wpnData.prefabName == inPrefab;
	}

	static bool isArmour(MGUIInteraction i, string inPrefab)
	{
		UIO_ListItem item = listItem(i);
		return item != null && item.armourData != null && item.armourData.prefabName == inPrefab;
	}

	// the hero view's DAMAGE value
	static string damageShown()
	{
		// Exactly one active dmgVal text must exist on the hero view, or Single throws.
		return OTTTDScene.main.menuSystem.getCurrentScreen().GetComponentsInChildren<MGSpriteString>().Single(t => t.name == "dmgVal" && t.gameObject.activeInHierarchy).currentString;
	}

	static GE_HeroDataFile savedHero(int inSlot)
	{
		// Reads heroTeam_slot<n> from storage into a new object, apart from the live team; slot 0,
		// for example, reads heroTeam_slot0.
		GE_HeroDataFile hero = new GE_HeroDataFile();
		hero.deserializeData(MGLocalStorage.getString("heroTeam_slot" + inSlot));
		return hero;
	}

	[Fact]
	public void RosterOpensTheHeroViewWhereAnAbilityIsSwapped()
	{
		startInTeam(() => {
			GE_HeroDataFile hero = Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket");
			hero.addSkillBySkillName("shieldDeploy");
			hero.addSkillBySkillName("remoteRepair");
		});
		// The engineer is stored with ultratower in ability slot A before any swap.
		Assert.Equal("ultratower", savedHero(0).equippedAbilityID_A);
		// With one hero hired, all eight empty roster cells show the unknown portrait.
		Assert.Equal(Enumerable.Repeat("gHeroCellPortraitUnknown", 8), Game.EmptyCellPortraits());

		tap("openHeroView");
		Assert.NotNull(find("openWeaponShop"));
		// a list closed again gives the loadout panel back
		tap("openWeaponShop");
		Assert.DoesNotContain("CURRENT LOADOUT", Game.Shown());
		tap("closeListview");
		Assert.Contains("CURRENT LOADOUT", Game.Shown());
		tap("swapAbilityA");
		// shieldWave was never added, so it is not offered; remoteRepair was added, so it is.
		Assert.Null(find("selectSkill", i => i.stringVal == "shieldWave"));
		tap("selectSkill", i => i.stringVal == "remoteRepair");

		// The swap is written to storage at once, and the swap button is offered again.
		Assert.Equal("remoteRepair", savedHero(0).equippedAbilityID_A);
		Assert.NotNull(find("swapAbilityA"));
	}

	[Fact]
	public void WeaponShopBuysWithCoinsEquipsOwnedWeaponsAndSendsTheShortToTheShop()
	{
		startInTeam(() => {
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket");
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.assault, "Ann Anvil");
			GE_GameData.setHeroCoins(10000);
		});

		tap("openHeroView", i => i.intVal == 0);
		Game.TapSeen("openWeaponShop");
		// The entry is opened before its purchase button is looked up, and the cost is read from
		// the item before buying.
		tap("listItemInteraction", i => isWeapon(i, "wpn_mgun_ak5000"));
		int cost = listItem(find("purchaseWeapon", i => isWeapon(i, "wpn_mgun_ak5000"))).weapon.calculateCoinCost();
		tap("purchaseWeapon", i => isWeapon(i, "wpn_mgun_ak5000"));

		// Coins drop by exactly the cost; a cost of 3000 would leave 7000. The weapon is then in
		// the stored inventory, equipped, and saved in the hero's record.
		Assert.Equal(10000 - cost, MGLocalStorage.getInt("heroCoins"));
		Assert.Contains("wpn_mgun_ak5000", MGLocalStorage.getString("wpnInventory"));
		Assert.Equal("wpn_mgun_ak5000", GE_GameData.getHeroTeam()[0].getWeaponPrefabName());
		Assert.Equal(GE_GameData.getHeroTeam()[0].equippedWpnID, savedHero(0).equippedWpnID);
		string akDamage = damageShown();

		// an owned weapon is equipped again for nothing
		tap("openWeaponShop");
		tap("listItemInteraction", i => isWeapon(i, "wpn_mgun_HCI_MG_MK1"));
		tap("selectWeapon", i => isWeapon(i, "wpn_mgun_HCI_MG_MK1"));
		Assert.Equal("wpn_mgun_HCI_MG_MK1", GE_GameData.getHeroTeam()[0].getWeaponPrefabName());
		Assert.Equal(GE_GameData.getHeroTeam()[0].equippedWpnID, savedHero(0).equippedWpnID);
		Assert.Equal(10000 - cost, GE_GameData.getNumHeroCoins());
		// Both damage texts parse as floats, and the AK5000's must be higher than the MK1's.
		Assert.True(float.Parse(akDamage) > float.Parse(damageShown()), "AK5000 " + akDamage + ", MK1 " + damageShown());

		// the next hero's better weapon costs more than is left: no purchase, the shop opens instead
		tap("nextHero");
		tap("openWeaponShop");
		tap("listItemInteraction", i => isWeapon(i, "wpn_heavy_tachyonHyperblaster"));
		// An unaffordable weapon has no purchase button. The shop button opens iAP without
		// spending coins or adding the weapon.
		Assert.Null(find("purchaseWeapon", i => isWeapon(i, "wpn_heavy_tachyonHyperblaster")));
		tap("OpenIapMenuFromWeapon", i => isWeapon(i, "wpn_heavy_tachyonHyperblaster"));
		Assert.Equal("iAP", Game.Screen);
		Assert.Equal(10000 - cost, MGLocalStorage.getInt("heroCoins"));
		Assert.DoesNotContain("wpn_heavy_tachyonHyperblaster", MGLocalStorage.getString("wpnInventory"));

		// back from the shop: the same hero's weapon list
		tap("goBack");
		Assert.Equal("manageTeam", Game.Screen);
		// goBack from iAP returns to the team screen with the second hero's weapon list still
		// open.
		Assert.NotNull(find("listItemInteraction", i => isWeapon(i, "wpn_heavy_tachyonHyperblaster")));
	}

	[Fact]
	public void ArmourShopBuysWithCoinsAndGemsEquipsOwnedArmourAndSendsTheShortToTheShop()
	{
		startInTeam(() => {
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket");
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.recon, "Rex Scope");
			GE_GameData.setHeroCoins(5000);
			GE_GameData.setGems(4);
		});

		tap("openHeroView", i => i.intVal == 0);
		Game.TapSeen("openArmourShop");
		tap("listItemInteraction", i => isArmour(i, "engineerArmour_impact"));
		GE_BaseArmour armour = listItem(find("purchaseArmour", i => isArmour(i, "engineerArmour_impact"))).armour;
		// This armour costs both coins and gems, so both balances must drop.
		Assert.True(armour.calculateCoinCost() > 0 && armour.calculateGemCost() > 0);
		// The list shows both health bonuses, 10% and 25%, before buying.
		Assert.Contains("Health: +10%", Game.Shown());
		Assert.Contains("Health: +25%", Game.Shown());
		Game.TapSeen("purchaseArmour", i => isArmour(i, "engineerArmour_impact"));
		// the hero view shows the suit's resistances and health bonus
		Assert.Equal("30%", Game.Shown().SkipWhile(t => t != "RESIST IMPACT").ElementAt(1));
		// The shown health is the hero's health times 1.25, rounded; 200 health would show 250.
		Assert.Contains(Mathf.Round(GE_GameData.getHeroTeam()[0].getHeroHealth() * 1.25f).ToString(), Game.Shown());

		Assert.Equal(5000 - armour.calculateCoinCost(), MGLocalStorage.getInt("heroCoins"));
		Assert.Equal(4 - armour.calculateGemCost(), MGLocalStorage.getInt("gems"));
		Assert.Contains("engineerArmour_impact", MGLocalStorage.getString("armourInventory"));
		Assert.Equal("engineerArmour_impact", GE_GameData.getHeroTeam()[0].getArmourPrefabName());
		Assert.Equal(GE_GameData.getHeroTeam()[0].equippedArmourID, savedHero(0).equippedArmourID);

		tap("openArmourShop");
		tap("listItemInteraction", i => isArmour(i, "engineerArmour_default"));
		tap("selectArmour", i => isArmour(i, "engineerArmour_default"));
		Assert.Equal("engineerArmour_default", GE_GameData.getHeroTeam()[0].getArmourPrefabName());
		Assert.Equal(GE_GameData.getHeroTeam()[0].equippedArmourID, savedHero(0).equippedArmourID);
		// Re-equipping the owned default armour costs no gems.
		Assert.Equal(4 - armour.calculateGemCost(), GE_GameData.getNumGems());

		tap("nextHero");
		tap("openArmourShop");
		tap("listItemInteraction", i => isArmour(i, "reconArmour_specOps"));
		// The recon armour is unaffordable, so only the shop button is offered, and nothing is
		// spent or added.
		Assert.Null(find("purchaseArmour", i => isArmour(i, "reconArmour_specOps")));
		Game.TapSeen("OpenIapMenuFromArmour", i => isArmour(i, "reconArmour_specOps"));
		Assert.Equal("iAP", Game.Screen);
		Assert.DoesNotContain("reconArmour_specOps", MGLocalStorage.getString("armourInventory"));
		Assert.Equal(5000 - armour.calculateCoinCost(), MGLocalStorage.getInt("heroCoins"));

		tap("goBack");
		Assert.Equal("manageTeam", Game.Screen);
		Assert.NotNull(find("listItemInteraction", i => isArmour(i, "reconArmour_specOps")));
	}

	static UIO_SkillTreeNode node(MGUIInteraction i)
	{
		// Returns null when the parent is not a skill node, so filters check node(i) != null
		// before reading its skill.
		return i.parentObj as UIO_SkillTreeNode;
	}

	[Fact]
	public void SkillTreeTrainsWithSkillPointsAndResetsForAGemOnlyWhileOneIsLeft()
	{
		startInTeam(() => {
			GE_HeroDataFile hero = Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket");
			hero.giveXP(GE_GameData.xpLookupTable[2]);
			GE_GameData.setGems(1);
		});
		GE_HeroDataFile bob = GE_GameData.getHeroTeam()[0];
		int points = bob.getNumUnspentSkillPoints();
		Assert.True(points > 0);

		tap("openHeroView");
		tap("openHeroSkillTree");
		// Selects the endurance node first, then trains it by name. Training gives rank 1, uses up
		// points and is saved.
		tap("selectSkillHandler", i => node(i) != null && node(i).skill.skillName == "endurance");
		tap("trainSkill", i => i.stringVal == "endurance");

		Assert.Equal(1, bob.skillRanks["endurance"].skillRank);
		Assert.True(bob.getNumUnspentSkillPoints() < points);
		Assert.Equal(1, savedHero(0).skillRanks["endurance"].skillRank);

		// the reset button shows while no skill is selected
		tap("goBack");
		tap("openHeroSkillTree");
		// The respec confirmation with intVal 1 spends the single gem. It leaves only ultratower
		// stored and gives back every point spent.
		tap("RespecSkills");
		tap("closeConfirmation", i => i.intVal == 1);
		Assert.Equal(0, MGLocalStorage.getInt("gems"));
		Assert.Equal(new[] { "ultratower" }, savedHero(0).skillRanks.Keys.ToArray());
		Assert.Equal(points, bob.getNumUnspentSkillPoints());

		// no gem left: the reset button asks nothing
		tap("RespecSkills");
		// With no gem left, no confirmation opens at all.
		Assert.Null(find("closeConfirmation"));
	}

	[Fact]
	public void ADeadHeroIsNotRevivedWithoutAGemOnceTheFreeRevivesAreUsed()
	{
		startInTeam(() => {
			// With three free revives already used and no gems, the dead hero cannot open a hero
			// view, and reviving leaves it dead in storage.
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket").KillHero(true);
			GE_GameData.setFreeRevivesUsed(3);
		});
		Assert.Null(find("openHeroView", i => i.intVal == 0));

		tap("reviveHero", i => i.stringVal == "Bob Sprocket");
		Assert.True(savedHero(0).IsDead);
		Assert.Null(find("openHeroView", i => i.intVal == 0));
	}

	[Fact]
	public void AnEarlyPlayerWithoutGemsGetsADeadHeroRevivedFree()
	{
		Game.StartInLevelSelect(() => {
			// Here no free revives are marked as used. Opening the team screen revives the hero at
			// once, counts 1 free revive and spends no gem.
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket").KillHero(true);
		});
		Assert.True(savedHero(0).IsDead);

		tap("goTeamManagement");
		Assert.False(savedHero(0).IsDead);
		Assert.Equal(1, MGLocalStorage.getInt("free_revives"));
		Assert.Equal(0, MGLocalStorage.getInt("gems"));

		tap("closeFreeRevivePopup");
		// Closing the popup removes it and makes the revived hero's view reachable.
		Assert.Null(find("closeFreeRevivePopup"));
		Assert.NotNull(find("openHeroView"));
	}

	static string[] cellSkus()
	{
		MGUIScreenBase screen = OTTTDScene.main.menuSystem.getCurrentScreen();
		// Returns the SKU stringVals of the active buy buttons on the open screen.
		return screen._interactions.Values.Where(i => i.callback != null && i.callback.Method.Name == "buyIAP" && i.parentObj != null && i.parentObj.gameObject.activeInHierarchy).Select(i => i.stringVal).ToArray();
	}

	[Fact]
	public void ShopListsPricedPacksAndAnUnpaidPurchaseGivesNothing()
	{
		startInTeam(() => {
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket");
			GE_GameData.setHeroCoins(100);
			GE_GameData.setGems(2);
		});

		tap("addMoney");
		Assert.Equal("iAP", Game.Screen);
		// The default tab lists five coin packs. intVal 1 lists three gem packs, and intVal 2
		// lists five packs.
		Assert.Equal(new[] { "iap_id_coins_0", "iap_id_coins_1", "iap_id_coins_2", "iap_id_coins_3", "iap_id_coins_4" }, cellSkus());
		Assert.Contains(CALVAVEX_Iap.GetPriceString("iap_id_coins_0"), Game.Shown());

		tap("SetIapType", i => i.intVal == 1);
		Assert.Equal(new[] { "iap_id_gems_0", "iap_id_gems_1", "iap_id_gems_2" }, cellSkus());
		tap("SetIapType", i => i.intVal == 2);
		Assert.Equal(5, cellSkus().Length);

		// An unpaid purchase gives nothing: after 60 frames nothing is pending, and coins, gems
		// and premiumUnlock are unchanged in memory and in storage.
		tap("buyIAP", i => i.stringVal == "iap_id_coins_and_gems_0");
		OTTTDScene.Run("wait 60");
		Assert.False(CALVAVEX_Iap.isPending());
		Assert.Equal(100, GE_GameData.getNumHeroCoins());
		Assert.Equal(2, GE_GameData.getNumGems());
		Assert.Equal(100, MGLocalStorage.getInt("heroCoins"));
		Assert.Equal(2, MGLocalStorage.getInt("gems"));
		Assert.Equal(0f, MGLocalStorage.getGlobalFloat("premiumUnlock", 0f));

		// only a test's own call makes the billing stand-in pay: then the pack's coins and gems arrive
		GoogleIAB.testPurchasesSucceed = true;
		// The finally block resets the purchase flag even if the tap fails, so later tests make no
		// paid purchase.
		try
		{
			tap("buyIAP", i => i.stringVal == "iap_id_coins_and_gems_0");
			OTTTDScene.Run("wait 60");
		}
		finally { GoogleIAB.testPurchasesSucceed = false; }
		// A paid pack raises both coins and gems, and storage holds the new coin total.
		Assert.True(GE_GameData.getNumHeroCoins() > 100);
		Assert.True(GE_GameData.getNumGems() > 2);
		Assert.Equal(GE_GameData.getNumHeroCoins(), MGLocalStorage.getInt("heroCoins"));

		tap("goBack");
		Assert.Equal("manageTeam", Game.Screen);
	}

	[Fact]
	public void ShopSaysStoreNotAvailableWhenTheNetworkIsUnreachableAndCancelGoesBack()
	{
		// the billing plugin's support flag as a fresh start of the program has it
		typeof(CALVAVEX_Iap).GetField("pluginSupportGoogle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		Game.StartInLevelSelect(() => Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket"), true);
		tap("goTeamManagement");

		tap("addMoney");
		Assert.Equal("iAP", Game.Screen);
		// The shop first shows CONNECTING, and STORE NOT AVAILABLE replaces it within 400 frames.
		Assert.Contains("CONNECTING", Game.Shown());
		OTTTDScene.Run("wait 400");
		Assert.Contains("STORE NOT AVAILABLE", Game.Shown());

		// Cancelling with intVal 0 returns to the team screen.
		tap("closeConfirmation", i => i.intVal == 0);
		Assert.Equal("manageTeam", Game.Screen);
	}

	static string[] encyclopediaList()
	{
		MGUIScreenBase screen = OTTTDScene.main.menuSystem.getCurrentScreen();
		// Orders the active list entries by intVal and returns their display names, so comparisons
		// follow list order.
		return screen._interactions.Values.Where(i => i.callback != null && i.callback.Method.Name == "ListItemInteraction" && i.parentObj != null && i.parentObj.gameObject.activeInHierarchy).OrderBy(i => i.intVal).Select(i => ((UIO_EncyclopediaListItem)i.parentObj).itemDisplayName).ToArray();
	}

	static void openEntry(string inID)
	{
		// Opens a topic or page by the stringVal id of its list entry.
		tap("ListItemInteraction", i => i.stringVal == inID);
	}

	[Fact]
	public void EncyclopediaListsTopicsShowsDiscoveredPagesKeepsTheRestLockedAndGoesBack()
	{
		Game.StartInLevelSelect(() => {
			Game.Hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket");
			// One discovered enemy and tech level 2 decide which pages are open.
			GE_GameData.setEnemyDiscovered(OTTTDAssets.instance.enemyPrefabs["crab"].GetComponent<GE_BaseEnemy>());
			GE_GameData.setTechLevel(2);
		});

		tap("openEncyclopedia");
		Assert.Equal("encyclopedia", Game.Screen);
		Assert.Equal(new[] { "Heroes", "Towers", "Steamcrust", "Horror" }, encyclopediaList());

		openEntry("Heroes");
		string[] heroes = encyclopediaList();
		// There are seven hero entries: the recruited engineer first, then Unknown Hero for each
		// of the rest.
		Assert.Equal(7, heroes.Length);
		Assert.Equal("engineer", heroes[0]);
		Assert.All(heroes.Skip(1), h => Assert.Equal("Unknown Hero", h));
		openEntry("engineer");
		Assert.Contains("ENGINEER", Game.Shown());
		Assert.Contains(Game.Shown(), t => t.StartsWith(GE_GameData.getClassDescription(GE_HeroDataFile.ENUM_HeroClass.engineer)));
		Assert.NotNull(find("UnitRotate"));
		openEntry("assault");
		// An unrecruited class's page says the hero is yet to be recruited.
		Assert.Contains(Game.Shown(), t => t.Contains("is yet to recruit this hero"));

		tap("ListGoBack");
		Assert.Equal(new[] { "Heroes", "Towers", "Steamcrust", "Horror" }, encyclopediaList());
		openEntry("Steamcrust");
		string[] steamcrust = encyclopediaList();
		// The discovered crab is listed by name, other enemies as Undiscovered, and the Kraken
		// Tentacle is not in this topic at all.
		Assert.Contains("Crabtaur", steamcrust);
		Assert.Contains("Undiscovered", steamcrust);
		Assert.DoesNotContain("Kraken Tentacle", steamcrust);
		openEntry("crab");
		Assert.Contains("CRABTAUR", Game.Shown());
		// the STATS rows stand one under another
		Assert.Equal(4, OTTTDScene.main.menuSystem.getCurrentScreen().GetComponentsInChildren<UIO_StretchedPanel>().Where(r => r.name == "Damage Label").Select(r => r.y).Distinct().Count());
		Assert.Contains(Game.Shown(), t => t.StartsWith("A crab-centaur of steam and shell"));
		// The crab's base health from its prefab appears among the stats.
		Assert.Contains(OTTTDAssets.instance.enemyPrefabs["crab"].GetComponent<GE_BaseEnemy>().healthBase.ToString(), Game.Shown());
		openEntry("helicrab");
		Assert.Contains(Game.Shown(), t => t.StartsWith("This enemy has not yet been discovered"));
		// An undiscovered enemy's page shows its notice and ??? in place of its values.
		Assert.Contains("???", Game.Shown());

		tap("ListGoBack");
		openEntry("Towers");
		// Twelve tower entries are listed, some of them as Undiscovered Tower at tech level 2.
		Assert.Equal(12, encyclopediaList().Length);
		Assert.Contains("Undiscovered Tower", encyclopediaList());
		Assert.Contains("Gatling Tower", encyclopediaList());
		openEntry("gatling");
		Assert.Equal(2, Game.Shown().Count(t => t == "GATLING TOWER")); // the list's item and the page's title
		Assert.Contains("700", Game.Shown()); // its attack range
		Assert.NotNull(find("UnitRotate"));
		// Choosing level 2 of the gatling page offers buttons for levels 1 and 3 around it.
		tap("NextTowerLevel", i => i.intVal == 2);
		Assert.NotNull(find("NextTowerLevel", i => i.intVal == 1));
		Assert.NotNull(find("NextTowerLevel", i => i.intVal == 3));
		openEntry("pulseCannon");
		// The pulse cannon's page shows 800, and the gatling's 700 is gone.
		Assert.Contains("800", Game.Shown());
		Assert.DoesNotContain("700", Game.Shown());
		tap("ListGoBack");
		openEntry("Horror");
		Assert.Contains("Undiscovered", encyclopediaList());

		tap("ListGoBack");
		// ListGoBack leaves the topic, and goBack then returns to level select.
		tap("goBack");
		Assert.Equal("levelSelect", Game.Screen);
	}
}
