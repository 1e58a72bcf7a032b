/*
 * Builds the debug console, then checks that slot commands refuse to run without a save slot, and
 * that givecoins, techlevel and passalllevels change the saved data once a slot is picked.
 */
using UnityEngine;
using Xunit;

public class ConsoleCommandTests
{
	[Fact]
	public void ConsoleCommandLinesRunTheirHandlers()
	{
		GE_Main main = Game.Start();
		main.debugConsole = new GameObject("debugConsole").transform;
		main.makeDebugConsole();
		ConsoleCommandsRepository console = ConsoleCommandsRepository.Instance;

		// slot commands refuse to run before a save slot is chosen
		Assert.Equal("can't unlock levels - no save slot set", console.ExecuteCommand("passalllevels"));

		// After startGame and then proceed pick a slot, passalllevels returns an empty string
		// instead of the refusal text.
		Game.Tap("startGame");
		Game.Tap("proceed");
		int coins = GE_GameData.getNumHeroCoins();
		console.ExecuteCommand("givecoins 500");
		Assert.Equal(coins + 500, GE_GameData.getNumHeroCoins());

		console.ExecuteCommand("techlevel 7");
		Assert.Equal(7, GE_GameData.getTechLevel());

		Assert.Equal(string.Empty, console.ExecuteCommand("passalllevels"));
		Assert.Equal(1, GE_GameData.getCampaignLevelRecord("level19"));
		Assert.Equal(1, MGLocalStorage.getInt("unlockOverride"));
	}
}
