using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game from the host's scene with its saves in a fresh folder, and taps its buttons as a player would.
public static class Game
{
	public static GE_Main Start()
	{
		string data = Path.Combine(Path.GetTempPath(), "otttd-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
		return Restart();
	}

	// Starts the game again on the saves the last run left.
	public static GE_Main Restart()
	{
		MGLocalStorage.setSaveSlot(-1); // a program starts with no slot chosen; the game's statics outlive the last run here
		GE_Main main = OTTTDScene.Build();
		OTTTDScene.Boot();
		return main;
	}

	public static string Screen { get { return OTTTDScene.CurrentScreen(); } }

	// Taps the object whose interaction on the open screen calls the named handler.
	public static void Tap(string handler, string stringVal = null)
	{
		Vector3 p = Point(handler, stringVal);
		OTTTDScene.Run("tap " + p.x + " " + p.y);
	}

	// The screen point of the object whose interaction on the open screen calls the named handler.
	public static Vector3 Point(string handler, string stringVal = null)
	{
		MGUIScreenBase screen = OTTTDScene.main.menuSystem.getCurrentScreen();
		MGUIInteraction ui = screen._interactions.Values.First(i => i.callback != null && i.callback.Method.Name == handler && (stringVal == null || i.stringVal == stringVal));
		return OTTTDScene.main.menuSystem.uiCam.WorldToScreenPoint(ui.hitBox != null ? ui.hitBox.bounds.center : ui.parentObj.transform.position);
	}
}
