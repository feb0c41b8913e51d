using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>Starts the game: loads the "Start" scene and plays the engine's part, one typed command a line.</summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int seedAt = Array.IndexOf(args, "--seed");
			if (seedAt >= 0 && seedAt + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[seedAt + 1]));
			SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine($"Loaded scene {scene.name}");
			HostScenes.Register();
			SceneManager.LoadScene("Start");
			var commands = new HostCommands(Console.Out);
			string line;
			while ((line = Console.ReadLine()) != null)
				if (!commands.Run(line)) break;
			return 0;
		}
	}
}
