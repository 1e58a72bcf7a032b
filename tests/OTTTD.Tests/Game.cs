using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game from the host's scene with its saves in a fresh folder, and taps its buttons as a player would.
public static class Game
{
	public static GE_Main Start()
	{
		// Each start gets its own empty save folder, so no test reads another's saves.
		string data = Path.Combine(Path.GetTempPath(), "otttd-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
		return Restart();
	}

	// A new program starts with the game's static fields as their initialisers set them: the first start
	// keeps a copy of them, and every start puts that copy back.
	static List<KeyValuePair<FieldInfo, object>> _initialStatics;

	static void resetStatics()
	{
		// The copy is taken once, on the first start, before any test has changed the statics.
		if (_initialStatics == null)
		{
			_initialStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in typeof(GE_Main).Assembly.GetTypes())
			{
				// Static fields of open generic types cannot be read, so those types are skipped.
				if (t.ContainsGenericParameters) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral) _initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, copy(f.GetValue(null))));
			}
		}
		foreach (KeyValuePair<FieldInfo, object> s in _initialStatics)
		{
			// Writable fields get a fresh copy each time, so a test's edits never reach the kept
			// value. Readonly lists and dictionaries cannot be reassigned, so their contents are
			// refilled in place; other readonly fields keep what the last run left.
			if (!s.Key.IsInitOnly) s.Key.SetValue(null, copy(s.Value));
			else if (s.Value is IList && !(s.Value is Array)) { IList l = (IList)s.Key.GetValue(null); l.Clear(); foreach (object o in (IList)s.Value) l.Add(o); }
			else if (s.Value is IDictionary) { IDictionary d = (IDictionary)s.Key.GetValue(null); d.Clear(); foreach (DictionaryEntry e in (IDictionary)s.Value) d.Add(e.Key, e.Value); }
		}
	}

	static object copy(object value)
	{
		// Arrays are cloned shallowly, and lists and dictionaries go through their copying
		// constructor, so elements are shared.
		if (value is Array) return ((Array)value).Clone();
		if (value is IList || value is IDictionary) return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	// Starts the game again on the saves the last run left.
	public static GE_Main Restart()
	{
		// Statics are reset before the scene is built, so the new game starts from its initial
		// values.
		resetStatics();
		GE_Main main = OTTTDScene.Build();
		OTTTDScene.Boot();
		return main;
	}

	// Boots, writes slot A as a continued game would have it (through the game's own save code), then
	// goes main menu -> START GAME -> slot A -> level select.
	public static void StartInLevelSelect(Action prepareSlot, bool offline = false)
	{
		if (offline)
		{
			// Reachability has to be set between Build and Boot, so this path cannot go through
			// Start.
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "otttd-tests-" + Guid.NewGuid().ToString("N")));
			OTTTDScene.Build();
			HeadlessPlayer.Reachability = NetworkReachability.NotReachable;
			OTTTDScene.Boot();
		}
		else
		{
			Start();
		}
		// The slot is written and flushed to storage before START GAME, so the slot screen finds
		// it.
		ContinuedSlot();
		prepareSlot();
		GE_GameData.dataSave_heroTeam();
		MGLocalStorage.saveAll();

		Tap("startGame");
		// intVal 0 is slot A, the slot written above.
		Tap("proceed", i => i.intVal == 0);
		Assert.Equal("levelSelect", Screen);
	}

	// Starts writing slot A as a returning player's, through the game's own save code: data of this version,
	// the intro seen. The caller adds the team, records and the rest.
	public static void ContinuedSlot()
	{
		MGLocalStorage.setGlobalFloat("gameVersion", GE_GameData.game_version);
		GE_GameData.clearListsAndDictionaries();
		MGLocalStorage.setSaveSlot(0);
		MGLocalStorage.setInt("hasData", 1);
		MGLocalStorage.setInt("hasplayedIntro", 1);
	}

	// Adds a hero of that class with its default weapon and armour to the team being written.
	public static GE_HeroDataFile Hire(GE_HeroDataFile.ENUM_HeroClass inClass, string inName)
	{
		GE_HeroDataFile hero = GE_GameData.createNewHero(inClass, inName);
		GE_GameData.createDefaultWeaponForHero(hero, true);
		GE_GameData.createDefaultArmourForHero(hero);
		GE_GameData.addHeroToTeam(hero);
		GE_GameData.setHeroSlotsUnlocked(GE_GameData.getHeroTeam().Count);
		return hero;
	}

	public static string Screen { get { return OTTTDScene.CurrentScreen(); } }

	// The interaction on the open screen whose object still stands and which calls the named handler (and matches), or null.
	public static MGUIInteraction Find(string handler, Func<MGUIInteraction, bool> where = null)
	{
		MGUIScreenBase screen = OTTTDScene.main.menuSystem.getCurrentScreen();
		// Handlers are matched by the callback's method name; interactions whose object was
		// destroyed are skipped.
		return screen._interactions.Values.FirstOrDefault(i => i.parentObj != null && i.callback != null && i.callback.Method.Name == handler && (where == null || where(i)));
	}

	// The same, among the objects that are active on the open screen.
	public static MGUIInteraction FindActive(string handler, Func<MGUIInteraction, bool> where = null)
	{
		return Find(handler, i => i.parentObj.gameObject.activeInHierarchy && (where == null || where(i)));
	}

	// Texts shown on the open screen.
	public static string[] Shown()
	{
		MGUIScreenBase screen = OTTTDScene.main.menuSystem.getCurrentScreen();
		return screen.GetComponentsInChildren<MGSpriteString>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.currentString).ToArray();
	}

	// The sprites that the open screen's empty hero cells draw as their portraits (null where a cell draws none).
	public static string[] EmptyCellPortraits()
	{
		MGUIScreenBase screen = OTTTDScene.main.menuSystem.getCurrentScreen();
		return screen.GetComponentsInChildren<UIO_HeroGridCell>().Where(c => c.heroData == null).Select(c => c._portrait.spriteData != null ? c._portrait.spriteData.spriteName : null).ToArray();
	}

	public static bool HasHandler(string handler)
	{
		return Find(handler) != null;
	}

	// Taps the object whose interaction on the open screen calls the named handler.
	public static void Tap(string handler, string stringVal = null)
	{
		// With no stringVal, any interaction calling the handler matches.
		Tap(handler, i => stringVal == null || i.stringVal == stringVal);
	}

	public static void Tap(string handler, Func<MGUIInteraction, bool> where)
	{
		// If nothing matches, Find returns null and the tap fails rather than tapping nothing.
		TapOn(Find(handler, where));
	}

	public static void TapOn(MGUIInteraction ui)
	{
		Vector3 p = ScreenPoint(ui);
		OTTTDScene.Run("tap " + p.x + " " + p.y);
	}

	// Taps as a player does once the screen has settled: where the active object that calls the handler (and matches)
	// is drawn, which must be on the screen.
	public static void TapSeen(string handler, Func<MGUIInteraction, bool> where = null)
	{
		// The wait lets the screen settle so the drawn position is final.
		OTTTDScene.Run("wait 60");
		MGUIInteraction ui = FindActive(handler, where);
		Assert.True(ui != null, "nothing to tap for " + handler + " on " + Screen);
		Vector3 p = OTTTDScene.main.menuSystem.uiCam.WorldToScreenPoint(ui.parentObj.transform.position);
		// A point off the screen fails the test instead of tapping something the player cannot
		// see.
		Assert.True(p.x >= 0f && p.x <= UnityEngine.Screen.width && p.y >= 0f && p.y <= UnityEngine.Screen.height, handler + " is drawn off the screen at " + p);
		OTTTDScene.Run("tap " + p.x + " " + p.y);
	}

	// The screen point of the object whose interaction on the open screen calls the named handler.
	public static Vector3 Point(string handler, string stringVal = null)
	{
		return ScreenPoint(Find(handler, i => stringVal == null || i.stringVal == stringVal));
	}

	public static Vector3 ScreenPoint(MGUIInteraction ui)
	{
		// Aims at the hit box centre where there is one, otherwise at the object's origin.
		return OTTTDScene.main.menuSystem.uiCam.WorldToScreenPoint(ui.hitBox != null ? ui.hitBox.bounds.center : ui.parentObj.transform.position);
	}

	// Taps the map where a world position shows through the map camera.
	public static void TapWorld(Vector3 world)
	{
		// World points go through the map camera here, not the UI camera.
		Vector3 p = GE_GameMap.instance.mapCamera.WorldToScreenPoint(world);
		OTTTDScene.Run("tap " + p.x + " " + p.y);
	}
}
