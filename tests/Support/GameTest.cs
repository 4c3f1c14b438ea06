// Test support: each test starts from an empty engine, its own PlayerPrefs folder and Unity's build list.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	public static readonly string[] Scenes = BuildList();

	static string[] BuildList()
	{
		var list = new System.Collections.Generic.List<string> { "Title", "OP", "StageSelect" };
		for (int i = 1; i <= 20; i++) list.Add("st" + i);
		list.AddRange(new[] { "Ending", "BadEnd", "TrueEnd" });
		return list.ToArray();
	}

	protected GameTest()
	{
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
		try { Directory.Delete(Application.persistentDataPath, true); } catch (IOException) { }
	}

	// What a scene file holds: a serialized field set by name (private ones and those of base classes too).
	public static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	public static T Get<T>(object target, string member)
	{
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

	// A new object holding a component, under an optional parent.
	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// A button as NGUI holds it: a trigger whose onClick calls target.method.
	public static UIEventTrigger Button(string name, MonoBehaviour target, string method, Transform parent = null)
	{
		var trigger = Make<UIEventTrigger>(name, parent);
		trigger.gameObject.AddComponent<BoxCollider>();
		trigger.onClick.Add(new EventDelegate(target, method));
		return trigger;
	}

	public static void AssertNoErrors()
	{
		Xunit.Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
	}
}
