/*
 * Starts the game headlessly and checks that it reaches the main menu, that startGame opens the
 * save slots, and that a press dragged off the button taps nothing.
 */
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

	[Fact]
	public void APressThatSlidesOffAButtonBeforeReleaseTapsNothing()
	{
		Game.Start();
		Vector3 p = Game.Point("startGame");
		OTTTDScene.Run("drag " + p.x + " " + p.y + " " + p.x + " " + (p.y + 300));
		Assert.Equal("mainMenu", Game.Screen);
	}
}
