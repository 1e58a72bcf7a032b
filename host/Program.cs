using System;
using UnityEngine;

// Starts OTTTD headless: builds the scene, loads to the main menu, then runs one input command a line from standard input.
public static class Program
{
	public static int Main(string[] args)
	{
		OTTTDScene.Build();
		OTTTDScene.Boot();
		string line;
		while (!HeadlessPlayer.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!OTTTDScene.Run(line)) break;
		}
		HeadlessPlayer.SendQuit();
		return 0;
	}
}
