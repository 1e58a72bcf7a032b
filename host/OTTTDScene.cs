/*
 * Builds the game's Unity scene from code, wires the objects and cameras that GE_Main expects, and
 * then drives the scene headlessly through HeadlessPlayer. Build must run first, because it resets
 * HeadlessPlayer and stores the new GE_Main in the static main field that CurrentScreen reads.
 * Boot then steps frames until the main menu shows. Run turns each text command into pointer, key,
 * focus or frame-stepping calls.
 */
using System;
using System.IO;
using UnityEngine;

// What the game's Unity scene holds, wired as the inspector would, and the input commands that drive it.
public static class OTTTDScene
{
	public static GE_Main main;

	/// <summary>
	/// The two menu cameras are orthographic and each renders one named layer. The map cameras are
	/// perspective and keep the default culling mask. GE_Main receives the assets, menu system and
	/// map only after all three are built.
	/// </summary>
	public static GE_Main Build()
	{
		HeadlessPlayer.Reset();

		new GameObject("SoundManager").AddComponent<MGSoundManager>();

		OTTTDAssets assets = new GameObject("OTTTDAssets").AddComponent<OTTTDAssets>();

		GameObject menuObj = new GameObject("UI_MenuSystem");
		menuObj.layer = LayerMask.NameToLayer("UI");
		UI_MenuSystem menuSystem = menuObj.AddComponent<UI_MenuSystem>();
		menuSystem.uiCam = makeCamera("uiCam", menuObj.transform, true, "UI");
		menuSystem.uiCam_maskLayers = makeCamera("uiCam_maskLayers", menuObj.transform, true, "UIMask");
		menuSystem.uiCam.tag = "MainCamera";

		GameObject mapObj = new GameObject("GE_GameMap");
		GE_GameMap gameMap = mapObj.AddComponent<GE_GameMap>();
		gameMap.mapCamera = makeCamera("mapCamera", mapObj.transform, false, null);
		gameMap.HUDOLCamera = makeCamera("HUDOLCamera", mapObj.transform, false, null);
		gameMap.shadowMaterial = new Material(Shader.Find("Custom/MGBasic_VColor_TexAlphaMask"));
		gameMap.shadowBasic = new Material(Shader.Find("Custom/MGFastTexture"));
		gameMap.groundCollider = new GameObject("groundCollider");
		gameMap.groundCollider.AddComponent<BoxCollider>().size = Vector3.one;
		gameMap.groundCollider.layer = LayerMask.NameToLayer("groundPlane");
		gameMap.groundDecals = new GameObject("groundDecals");
		gameMap.groundDecals.layer = LayerMask.NameToLayer("groundDecals");
		gameMap.selectionRing = new GameObject("selectionRing");

		main = new GameObject("GE_Main").AddComponent<GE_Main>();
		main.assets = assets;
		main.menuSystem = menuSystem;
		main.gameMap = gameMap;
		return main;
	}

	/// <summary>
	/// Orthographic cameras get a far clip of 1000 and perspective ones 5000. A layer name becomes
	/// a single-bit mask: a layer at index 5 gives 1 &lt;&lt; 5 = 32. A null name keeps the default
	/// mask.
	/// </summary>
	static Camera makeCamera(string name, Transform parent, bool orthographic, string layer)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = orthographic;
		cam.farClipPlane = orthographic ? 1000f : 5000f;
		if (layer != null) cam.cullingMask = 1 << LayerMask.NameToLayer(layer);
		return cam;
	}

	// Runs frames until the loading screen has handed over to the main menu (or the frame budget runs out).
	public static void Boot(int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames && !HeadlessPlayer.QuitRequested; i++)
		{
			HeadlessPlayer.Frame();
			// Stops only when GE_Main reports loaded and the visible screen is named mainMenu.
			// Otherwise it runs until maxFrames or a quit request.
			if (GE_Main.Loaded && CurrentScreen() == "mainMenu") break;
		}
	}

	public static string CurrentScreen()
	{
		MGUIScreenBase screen = main.menuSystem.getCurrentScreen();
		// A missing or inactive screen gives an empty string. Otherwise the result is the object
		// name minus its prefix, so "UI SCREEN mainMenu" becomes "mainMenu".
		return screen != null && screen.gameObject.activeSelf ? screen.gameObject.name.Replace("UI SCREEN ", "") : string.Empty;
	}

	// One input command: tap X Y, drag X1 Y1 X2 Y2, key NAME, focus 0|1, wait N, quit. Returns false to stop.
	public static bool Run(string line)
	{
		// A null separator splits on any whitespace, and empty entries are dropped, so "  tap  10
		// 20" gives three tokens. A blank line returns true and the loop goes on.
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		switch (a[0].ToLowerInvariant())
		{
			case "tap":
				Vector3 p = new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0f);
				HeadlessPlayer.SetPointer(p, true);
				HeadlessPlayer.Frame();
				HeadlessPlayer.SetPointer(p, false);
				HeadlessPlayer.Frames(10);
				break;
			case "drag":
				Vector3 from = new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0f);
				Vector3 to = new Vector3(float.Parse(a[3]), float.Parse(a[4]), 0f);
				// Runs eleven pressed frames at 0, 0.1 … 1.0 of the way along, so the last pressed
				// position is exactly the end point before release.
				for (int i = 0; i <= 10; i++)
				{
					HeadlessPlayer.SetPointer(Vector3.Lerp(from, to, i / 10f), true);
					HeadlessPlayer.Frame();
				}
				HeadlessPlayer.SetPointer(to, false);
				HeadlessPlayer.Frames(10);
				break;
			case "key":
				// Key names match KeyCode members in any case. A name matching none makes
				// Enum.Parse throw.
				HeadlessPlayer.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
				HeadlessPlayer.Frames(10);
				break;
			case "focus":
				HeadlessPlayer.SendFocus(a[1] == "1");
				break;
			case "wait":
				HeadlessPlayer.Frames(int.Parse(a[1]));
				break;
			case "quit":
				return false;
			default:
				Debug.LogWarning("unknown command: " + line);
				break;
		}
		// A quit requested during the command's frames ends the caller's loop even though the
		// command itself ran.
		return !HeadlessPlayer.QuitRequested;
	}
}
