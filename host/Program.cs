using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene's objects, then drives the engine's frame loop from typed commands
/// on standard input (see Commands). `--development` runs it as a development build.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Debug.isDebugBuild = Array.IndexOf(args, "--development") >= 0;
		Scene scene = Scene.Build();
		Commands commands = new Commands(scene, Console.Out);
		commands.Settle();
		Console.WriteLine("Ready. Commands: " + Commands.Help);
		string line;
		while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!commands.Run(line))
				break;
		}
		Engine.SendToAll("OnApplicationQuit", null);
		return 0;
	}
}
