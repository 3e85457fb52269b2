using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine scene and an empty save folder for each test.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Engine.Reset();
		Debug.isDebugBuild = false;
		Application.persistentDataPath = saveFolder;
		AndroidDevice.Activity.ResetForTest();
	}

	/// <summary>What the game, the engine and the device print while the action runs.</summary>
	protected static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { action(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(saveFolder))
			Directory.Delete(saveFolder, true);
	}
}
