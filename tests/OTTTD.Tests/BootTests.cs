using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void LoadsToTheMainMenuAndStartGameOpensTheSaveSlots()
	{
		Game.Start();
		Assert.True(GE_Main.Loaded);
		Assert.Equal("mainMenu", Game.Screen);

		Game.Tap("startGame");
		Assert.Equal("saveSlot", Game.Screen);
	}
}
