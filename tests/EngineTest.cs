using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine scene and an empty save folder for each test.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	// The start's scene and its typed commands, for the host tests.
	protected Scene scene;
	protected Commands commands;

	protected EngineTest()
	{
		Engine.Reset();
		Debug.isDebugBuild = false;
		Application.persistentDataPath = saveFolder;
		AndroidDevice.Activity.ResetForTest();
	}

	protected string Top { get { return scene.ScreenStack.Peek().name; } }

	// The stand-in Facebook user's name, from the setting the device reads.
	protected static readonly string PlayerName = Environment.GetEnvironmentVariable("GAME_FB_NAME") ?? "Local Player";

	/// <summary>Builds the start's scene. A development build is set once the scene is awake, as
	/// the singletons assert in one when a previous scene's instance is still held.</summary>
	protected void Build(bool development = false)
	{
		scene = Scene.Build();
		commands = new Commands(scene, TextWriter.Null);
		Debug.isDebugBuild = development;
	}

	/// <summary>Leaves the scene once its stats are saved, as quitting the app does, and starts
	/// it again on the same save folder.</summary>
	protected void Restart(bool development = false)
	{
		Engine.Run(1.5f);
		Engine.Reset();
		Build(development);
		commands.Settle();
	}

	/// <summary>The stand-in Facebook user's friends (IDs 100000000000002 on), listed in the save
	/// folder where the device reads them.</summary>
	protected void FacebookFriends(params string[] names)
	{
		Directory.CreateDirectory(saveFolder);
		File.WriteAllText(Path.Combine(saveFolder, "facebook-friends.json"), "[" + string.Join(",", names.Select((name, i) => "{\"id\":\"" + (100000000000002 + i) + "\",\"name\":\"" + name + "\"}")) + "]");
	}

	protected static long Has(TransactionalNames stat) { return Statistics.GetInstance().GetTransactional(stat); }
	protected static void Give(TransactionalNames stat, int amount) { Statistics.GetInstance().AddAnonymousPurchaseTransaction(stat, amount); }

	/// <summary>What the game, the engine and the device print while the action runs, until the
	/// text waited for is printed (frames run meanwhile, as the HTTP examples answer on other
	/// threads).</summary>
	protected static string Printed(Action action, string waitFor = null)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			action();
			for (int i = 0; i < 200 && waitFor != null && !printed.ToString().Contains(waitFor); i++)
			{
				Thread.Sleep(25);
				Engine.Frame(Engine.FrameTime);
			}
		}
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	/// <summary>Gives every unset object, component and array field of the target something to
	/// hold; the parts made go under parent when one is given.</summary>
	protected static void Fill(MonoBehaviour target, Transform parent = null)
	{
		foreach (FieldInfo f in target.GetType().GetFields())
		{
			Type t = f.FieldType;
			if (f.GetValue(target) != null) continue;
			if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
			else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject part = new GameObject(f.Name);
				part.transform.parent = parent;
				f.SetValue(target, t == typeof(GameObject) ? (object)part : part.AddComponent(t));
			}
		}
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(saveFolder))
			Directory.Delete(saveFolder, true);
	}
}
