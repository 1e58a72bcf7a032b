/*
 * Checks two parts of the UI layer after a full game start on the open menu screen. First, objects
 * built there take their sizes from sprite data, from the width and height given to a panel, and
 * from the font's glyph widths. Second, a tap sent through the scene's command runner reaches an
 * object's registered handler in down-then-up order, while a tap beside it calls nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	[Fact]
	public void SpritesPanelsAndStringsTakeTheirSizesFromTheAtlasAndFontData()
	{
		Game.Start();
		MGUIScreenBase screen = OTTTDScene.main.menuSystem.getCurrentScreen();

		MGBaseObject button = screen.createSpriteNamed("gRectangularBtnA");
		Assert.Equal(200f, button.w, 3);
		Assert.Equal(36f, button.h, 3);
		// w2 holds half the width here: 200 / 2 = 100.
		Assert.Equal(100f, button.w2, 3);

		UIO_SlicedPanel panel = screen.createCustomObject<UIO_SlicedPanel>("panel");
		panel.initObject("gFrameWithTitle", "TITLE", 300f, 200f, Color.white);
		Assert.Equal(300f, panel.w, 3);
		Assert.Equal(200f, panel.h, 3);

		MGSpriteString text = screen.createCustomObject<MGSpriteString>("text");
		text.setString("HI", "font_OTTTD_body", Color.white);
		// two 20-pixel glyphs of the font (drawn at half their size) and the 2-pixel gap between them
		Assert.Equal(22f, text.stringWidth, 3);
	}

	[Fact]
	public void ATapOnARegisteredObjectCallsItsHandlerDownThenUpAndATapBesideItNothing()
	{
		Game.Start();
		MGUIScreenBase screen = OTTTDScene.main.menuSystem.getCurrentScreen();
		MGBaseObject target = screen.createSpriteNamed("gRectangularBtnA");
		// The tap point below is derived from this position through the UI camera, so it follows
		// wherever the object is placed.
		target.transform.position = new Vector3(0f, 0f, -500f);
		List<MGUIInteraction.interactionPhase> phases = new List<MGUIInteraction.interactionPhase>();
		// Registering for every phase and recording each one shows both which phases arrive and
		// their order.
		screen.setObjectInteraction(target, MGUIInteraction.interactionPhase.all, ui => phases.Add(ui.currentPhase));
		Vector3 p = OTTTDScene.main.menuSystem.uiCam.WorldToScreenPoint(target.transform.position);

		OTTTDScene.Run("tap " + p.x + " " + p.y);
		Assert.Equal(new[] { MGUIInteraction.interactionPhase.down, MGUIInteraction.interactionPhase.up }, phases);

		phases.Clear();
		// 160 pixels right of the centre falls outside the button's hit area, so no phase is
		// recorded and no other handler changes the screen.
		OTTTDScene.Run("tap " + (p.x + 160f) + " " + p.y);
		Assert.Empty(phases);
		Assert.Equal("mainMenu", Game.Screen);
	}
}
