// The start: does the host's part. It hands the level over as the menu would, builds the level
// scene, then reads the player's commands, one a line, until the input ends or the game loads
// scene 1, the menu.
using System;
using System.Globalization;
using UnityEngine;

class Program
{
	static void Main(string[] args)
	{
		bool editorMode = false;
		int slot = 0;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--editor") editorMode = true;
			if (args[i] == "--slot") slot = int.Parse(args[++i]);
			if (args[i] == "--quality") QualitySettings.SetQualityLevel(int.Parse(args[++i]));
			if (args[i] == "--screen")
			{
				Screen.width = int.Parse(args[++i]);
				Screen.height = int.Parse(args[++i]);
				Screen.dpi = float.Parse(args[++i], CultureInfo.InvariantCulture);
			}
		}
		Game game = Game.Open(editorMode, slot);
		game.Frames(1);
		string line;
		while (Application.loadedLevel != 1 && (line = Console.ReadLine()) != null)
		{
			try { game.Command(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message); }
		}
		if (Application.loadedLevel == 1) Console.WriteLine("Scene 1, the menu, is loaded: the level scene ends here.");
	}
}
