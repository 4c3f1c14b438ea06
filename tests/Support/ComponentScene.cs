// Test support for the stand-alone components: the tenkeys' GameManager and a tenkey as a scene holds it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The stage's GameManager as the tenkeys reach it (Singleton<GameManager>.Instance), recording what they report.
// Disabled, so GameManager's own Start (which needs a whole stage) does not run.
public class TenkeyReceiver : GameManager
{
	public List<bool> Got = new List<bool>();
	public override void GetAnswerWithTenkey(bool _result) { Got.Add(_result); }

	public static TenkeyReceiver Make()
	{
		var r = GameTest.Make<TenkeyReceiver>("GameManager");
		r.enabled = false;
		return r;
	}
}

public static class ComponentScene
{
	public static void SetEnum(object target, string field, int value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, Enum.ToObject(f.FieldType, value)); return; }
		}
		throw new MissingFieldException(field);
	}

	// A tenkey with one up button per column named by its number and a down button "Down"+n (ボタンの名前 "Down" leaves the
	// column number in both), a tk2dSprite display "Display"+n and a SpriteRenderer panel "Panel"+n per column, and in OK mode
	// an OK button (SpriteRenderer + TenkeyOkBtn). wire sets the subclass's fields. One frame runs so Start has counted the columns.
	public static T Tenkey<T>(int columns, int limit, bool okButton, Action<T> wire) where T : Tenkey
	{
		return (T)Tenkey(typeof(T), columns, limit, okButton, t => wire((T)t));
	}

	public static Tenkey Tenkey(Type type, int columns, int limit, bool okButton, Action<Tenkey> wire)
	{
		Tenkey k = null;
		EngineHost.Build(() =>
		{
			k = (Tenkey)new GameObject("Tenkey").AddComponent(type);
			SetEnum(k, "答え合わせのタイプ", okButton ? 1 : 0);
			GameTest.Set(k, "ボタンの名前", "Down");
			GameTest.Set(k, "カウント上限値", limit);
			var up = new List<TenkeyBtn>();
			var down = new List<TenkeyBtn>();
			var display = new List<tk2dSprite>();
			var panel = new List<SpriteRenderer>();
			for (int i = 0; i < columns; i++)
			{
				up.Add(Key(k, i.ToString()));
				down.Add(Key(k, "Down" + i));
				display.Add(GameTest.Make<tk2dSprite>("Display" + i, k.transform));
				panel.Add(GameTest.Make<SpriteRenderer>("Panel" + i, k.transform));
			}
			GameTest.Set(k, "upCountBtn", up);
			GameTest.Set(k, "downCountBtn", down);
			GameTest.Set(k, "tenkeyDisplay", display);
			GameTest.Set(k, "spriteRendererDisplay", panel);
			if (okButton)
			{
				var ok = GameTest.Make<SpriteRenderer>("OkBtn", k.transform);
				ok.gameObject.AddComponent<BoxCollider>();
				GameTest.Set(ok.gameObject.AddComponent<TenkeyOkBtn>(), "pearent", k);
				GameTest.Set(k, "okBtn", ok);
			}
			wire(k);
		});
		EngineHost.RunFrames(1);
		return k;
	}

	static TenkeyBtn Key(Tenkey k, string name)
	{
		var b = GameTest.Make<TenkeyBtn>(name, k.transform);
		GameTest.Set(b, "pearent", k);
		return b;
	}

	public static void Up(Tenkey k, int column, int times = 1) { Press(k, "upCountBtn", column, times); }
	public static void Down(Tenkey k, int column, int times = 1) { Press(k, "downCountBtn", column, times); }

	static void Press(Tenkey k, string list, int column, int times)
	{
		for (int i = 0; i < times; i++) EngineHost.Tap(GameTest.Get<List<TenkeyBtn>>(k, list)[column].gameObject);
	}

	// Whether any of the tenkey's keys (and its OK button) can still be tapped.
	public static bool KeysOn(Tenkey k)
	{
		foreach (string l in new[] { "upCountBtn", "downCountBtn" })
			foreach (TenkeyBtn b in GameTest.Get<List<TenkeyBtn>>(k, l))
				if (b.collider.enabled) return true;
		SpriteRenderer ok = GameTest.Get<SpriteRenderer>(k, "okBtn");
		return ok != null && ok.collider.enabled;
	}
}
