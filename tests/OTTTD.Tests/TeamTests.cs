using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Manage team, shop (iAP) and encyclopedia, reached from the main menu through a continued save slot.
public class TeamTests
{
	// Boots, writes slot A as a continued game would have it (through the game's own save code), then
	// goes main menu -> START GAME -> slot A -> level select.
	static void startInLevelSelect(Action<int> prepareSlot)
	{
		Game.Start();
		MGLocalStorage.setGlobalFloat("gameVersion", GE_GameData.game_version);
		GE_GameData.clearListsAndDictionaries();
		MGLocalStorage.setSaveSlot(0);
		MGLocalStorage.setInt("hasData", 1);
		MGLocalStorage.setInt("hasplayedIntro", 1);
		prepareSlot(0);
		GE_GameData.dataSave_heroTeam();
		MGLocalStorage.saveAll();

		Game.Tap("startGame");
		tap("proceed", i => i.intVal == 0);
		Assert.Equal("levelSelect", Game.Screen);
	}

	static GE_HeroDataFile hire(GE_HeroDataFile.ENUM_HeroClass inClass, string inName)
	{
		GE_HeroDataFile hero = GE_GameData.createNewHero(inClass, inName);
		GE_GameData.createDefaultWeaponForHero(hero, true);
		GE_GameData.createDefaultArmourForHero(hero);
		GE_GameData.addHeroToTeam(hero);
		GE_GameData.setHeroSlotsUnlocked(GE_GameData.getHeroTeam().Count);
		return hero;
	}

	static void startInTeam(Action<int> prepareSlot)
	{
		startInLevelSelect(prepareSlot);
		tap("goTeamManagement");
		Assert.Equal("manageTeam", Game.Screen);
	}

	static MGUIInteraction find(string handler, Func<MGUIInteraction, bool> where = null)
	{
		MGUIScreenBase screen = OTTTDScene.main.menuSystem.getCurrentScreen();
		return screen._interactions.Values.FirstOrDefault(i => i.callback != null && i.callback.Method.Name == handler && i.parentObj != null && i.parentObj.gameObject.activeInHierarchy && (where == null || where(i)));
	}

	// Taps the active object on the open screen whose interaction calls the handler (and matches).
	static void tap(string handler, Func<MGUIInteraction, bool> where = null)
	{
		MGUIInteraction ui = find(handler, where);
		Assert.True(ui != null, "nothing to tap for " + handler + " on " + Game.Screen);
		Vector3 p = OTTTDScene.main.menuSystem.uiCam.WorldToScreenPoint(ui.hitBox != null ? ui.hitBox.bounds.center : ui.parentObj.transform.position);
		OTTTDScene.Run("tap " + p.x + " " + p.y);
	}

	static UIO_ListItem listItem(MGUIInteraction i)
	{
		return (i.callback.Target as UIO_ListItem) ?? (i.parentObj as UIO_ListItem);
	}

	static bool isWeapon(MGUIInteraction i, string inPrefab)
	{
		UIO_ListItem item = listItem(i);
		return item != null && item.wpnData != null && item.wpnData.prefabName == inPrefab;
	}

	static bool isArmour(MGUIInteraction i, string inPrefab)
	{
		UIO_ListItem item = listItem(i);
		return item != null && item.armourData != null && item.armourData.prefabName == inPrefab;
	}

	static GE_HeroDataFile savedHero(int inSlot)
	{
		GE_HeroDataFile hero = new GE_HeroDataFile();
		hero.deserializeData(MGLocalStorage.getString("heroTeam_slot" + inSlot));
		return hero;
	}

	[Fact]
	public void RosterOpensTheHeroViewWhereAnAbilityIsSwapped()
	{
		startInTeam(slot => {
			GE_HeroDataFile hero = hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket");
			hero.addSkillBySkillName("shieldDeploy");
			hero.addSkillBySkillName("remoteRepair");
		});
		Assert.Equal("ultratower", savedHero(0).equippedAbilityID_A);

		tap("openHeroView");
		Assert.NotNull(find("openWeaponShop"));
		tap("swapAbilityA");
		Assert.Null(find("selectSkill", i => i.stringVal == "shieldWave"));
		tap("selectSkill", i => i.stringVal == "remoteRepair");

		Assert.Equal("remoteRepair", savedHero(0).equippedAbilityID_A);
		Assert.NotNull(find("swapAbilityA"));
	}

	[Fact]
	public void WeaponShopBuysWithCoinsEquipsOwnedWeaponsAndSendsTheShortToTheShop()
	{
		startInTeam(slot => {
			hire(GE_HeroDataFile.ENUM_HeroClass.engineer, "Bob Sprocket");
			hire(GE_HeroDataFile.ENUM_HeroClass.assault, "Ann Anvil");
			GE_GameData.setHeroCoins(10000);
		});

		tap("openHeroView", i => i.intVal == 0);
		tap("openWeaponShop");
		tap("listItemInteraction", i => isWeapon(i, "wpn_mgun_ak5000"));
		int cost = listItem(find("purchaseWeapon", i => isWeapon(i, "wpn_mgun_ak5000"))).weapon.calculateCoinCost();
		tap("purchaseWeapon", i => isWeapon(i, "wpn_mgun_ak5000"));

		Assert.Equal(10000 - cost, MGLocalStorage.getInt("heroCoins"));
		Assert.Contains("wpn_mgun_ak5000", MGLocalStorage.getString("wpnInventory"));
		Assert.Equal("wpn_mgun_ak5000", GE_GameData.getHeroTeam()[0].getWeaponPrefabName());
		Assert.Equal(GE_GameData.getHeroTeam()[0].equippedWpnID, savedHero(0).equippedWpnID);

		// an owned weapon is equipped again for nothing
		tap("openWeaponShop");
		tap("listItemInteraction", i => isWeapon(i, "wpn_mgun_HCI_MG_MK1"));
		tap("selectWeapon", i => isWeapon(i, "wpn_mgun_HCI_MG_MK1"));
		Assert.Equal("wpn_mgun_HCI_MG_MK1", GE_GameData.getHeroTeam()[0].getWeaponPrefabName());
		Assert.Equal(GE_GameData.getHeroTeam()[0].equippedWpnID, savedHero(0).equippedWpnID);
		Assert.Equal(10000 - cost, GE_GameData.getNumHeroCoins());

		// the next hero's better weapon costs more than is left: no purchase, the shop opens instead
		tap("nextHero");
		tap("openWeaponShop");
		tap("listItemInteraction", i => isWeapon(i, "wpn_heavy_tachyonHyperblaster"));
		Assert.Null(find("purchaseWeapon", i => isWeapon(i, "wpn_heavy_tachyonHyperblaster")));
		tap("OpenIapMenuFromWeapon", i => isWeapon(i, "wpn_heavy_tachyonHyperblaster"));
		Assert.Equal("iAP", Game.Screen);
		Assert.Equal(10000 - cost, MGLocalStorage.getInt("heroCoins"));
		Assert.DoesNotContain("wpn_heavy_tachyonHyperblaster", MGLocalStorage.getString("wpnInventory"));

		// back from the shop: the same hero's weapon list
		tap("goBack");
		Assert.Equal("manageTeam", Game.Screen);
		Assert.NotNull(find("listItemInteraction", i => isWeapon(i, "wpn_heavy_tachyonHyperblaster")));
	}
}
