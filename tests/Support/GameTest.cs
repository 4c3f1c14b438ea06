// Test support: each test starts from an empty engine, its own PlayerPrefs folder and Unity's build list.
global using static SceneFile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base for every test: its constructor resets the engine to Title with the game's build list,
/// points PlayerPrefs storage at a new temp folder, and clears recorded sounds and music. Dispose
/// resets again and deletes that folder. The static helpers read members by reflection and assert
/// on log posts and engine errors. Parallel runs are off because this state is static.
/// </summary>
public abstract class GameTest : IDisposable
{
	public static readonly string[] Scenes = BuildList();

	static string[] BuildList()
	{
		var list = new System.Collections.Generic.List<string> { "Title", "OP", "StageSelect" };
		// Order: Title, OP, StageSelect, st1 to st20, Ending, BadEnd, TrueEnd, 26 names in all
		// (st1 at index 3).
		for (int i = 1; i <= 20; i++) list.Add("st" + i);
		list.AddRange(new[] { "Ending", "BadEnd", "TrueEnd" });
		return list.ToArray();
	}

	protected GameTest()
	{
		// The "N" form gives a 32-hex-digit folder name, one per test.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "EscapeGameTests", Guid.NewGuid().ToString("N"));
		EngineHost.BuildScenes = Scenes;
		EngineHost.SceneBuilder = null;
		EngineHost.Reset("Title");
		AudioController.PlayedSounds.Clear();
		AudioController.StopMusic();
	}

	public virtual void Dispose()
	{
		EngineHost.SceneBuilder = null;
		EngineHost.Reset("Title");
		// IOException also covers a folder that was never created.
		try { Directory.Delete(Application.persistentDataPath, true); } catch (IOException) { }
	}

	public static T Get<T>(object target, string member)
	{
		// Walks the type and its bases with DeclaredOnly, so private members of base classes are
		// found. A field wins over a property at the same level, and the most derived level wins
		// overall.
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			FieldInfo f = t.GetField(member, all);
			if (f != null) return (T)f.GetValue(target);
			PropertyInfo p = t.GetProperty(member, all);
			if (p != null) return (T)p.GetValue(target);
		}
		throw new MissingMemberException(target.GetType().Name, member);
	}

	// Waits (real time) until the log server holds the clear log of that stage, whatever other posts arrive around it.
	public static void AssertClearLog(string stage)
	{
		Func<bool> logged = () => { lock (LogServer.Received) return LogServer.Received.Exists(p => p.Path == "/log.php" && p.Form.GetValueOrDefault("clearstage") == stage); };
		// Polls up to 500 times, 10 ms apart, about 5 s, locking the list on each check.
		for (int i = 0; i < 500 && !logged(); i++) System.Threading.Thread.Sleep(10);
		Xunit.Assert.True(logged());
	}

	public static void AssertNoErrors()
	{
		Xunit.Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
	}
}
