// Test support shared by the component and stage tests: a tenkey and a pattern pad as a scene holds them, the
// player's moves on them, pick-ups and the letter that clears a stage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public static class Keypads
{
	public static void SetEnum(object target, string field, int value)
	{
		SceneFile.Set(target, field, Enum.ToObject(GameTest.Get<object>(target, field).GetType(), value));
	}

	// A tenkey "Tenkey" under parent with one up button per column named by its number and a down button "Down"+n
	// (ボタンの名前 "Down" leaves the column number in both), a tk2dSprite display "Display"+n and a SpriteRenderer panel
	// "Panel"+n per column, and in OK mode an OK button "OkBtn" (SpriteRenderer + TenkeyOkBtn).
	public static Tenkey Tenkey(Type type, Transform parent, int columns, int limit, bool okButton)
	{
		var k = (Tenkey)SceneFile.Make<Transform>("Tenkey", parent).gameObject.AddComponent(type);
		SetEnum(k, "答え合わせのタイプ", okButton ? 1 : 0);
		SceneFile.Set(k, "ボタンの名前", "Down");
		SceneFile.Set(k, "カウント上限値", limit);
		var up = new List<TenkeyBtn>();
		var down = new List<TenkeyBtn>();
		var display = new List<tk2dSprite>();
		var panel = new List<SpriteRenderer>();
		for (int i = 0; i < columns; i++)
		{
			up.Add(Key(k, i.ToString()));
			down.Add(Key(k, "Down" + i));
			display.Add(SceneFile.Make<tk2dSprite>("Display" + i, k.transform));
			panel.Add(SceneFile.Make<SpriteRenderer>("Panel" + i, k.transform));
		}
		SceneFile.Set(k, "upCountBtn", up);
		SceneFile.Set(k, "downCountBtn", down);
		SceneFile.Set(k, "tenkeyDisplay", display);
		SceneFile.Set(k, "spriteRendererDisplay", panel);
		if (okButton)
		{
			var ok = SceneFile.Make<SpriteRenderer>("OkBtn", k.transform);
			ok.gameObject.AddComponent<BoxCollider>();
			SceneFile.Set(ok.gameObject.AddComponent<TenkeyOkBtn>(), "pearent", k);
			SceneFile.Set(k, "okBtn", ok);
		}
		return k;
	}

	// The same with one column per digit of answer (its "answer"), counting 0..limit.
	public static T Tenkey<T>(Transform parent, int limit, bool okButton, params int[] answer) where T : Tenkey
	{
		var k = (T)Tenkey(typeof(T), parent, answer.Length, limit, okButton);
		SceneFile.Set(k, "answer", answer.ToList());
		return k;
	}

	// A tenkey T in zoom view "UpTenkey", reached from zoom point "BG_Tenkey" in room (the stage's bgTenkey).
	public static T ZoomTenkey<T>(StageScene sc, int room, int limit, bool okButton, params int[] answer) where T : Tenkey
	{
		SceneFile.Set(sc.Manager, "bgTenkey", sc.ZoomPoint(room, "BG_Tenkey"));
		return Tenkey<T>(sc.ZoomUp("UpTenkey").transform, limit, okButton, answer);
	}

	static TenkeyBtn Key(Tenkey k, string name)
	{
		var b = SceneFile.Make<TenkeyBtn>(name, k.transform);
		SceneFile.Set(b, "pearent", k);
		return b;
	}

	public static void Up(Tenkey k, int column, int times = 1) { Press(k, "upCountBtn", column, times); }
	public static void Down(Tenkey k, int column, int times = 1) { Press(k, "downCountBtn", column, times); }

	static void Press(Tenkey k, string list, int column, int times)
	{
		for (int i = 0; i < times; i++) EngineHost.Tap(GameTest.Get<List<TenkeyBtn>>(k, list)[column].gameObject);
	}

	// Counts each column up to its digit (from wherever it stands), then presses OK if the tenkey has one.
	public static void Enter(Tenkey k, params int[] digits)
	{
		var count = GameTest.Get<List<int>>(k, "count");
		for (int i = 0; i < digits.Length; i++)
			for (int n = 0; count[i] != digits[i] && n < 20; n++) Up(k, i);
		var ok = GameTest.Get<SpriteRenderer>(k, "okBtn");
		if (ok != null) EngineHost.Tap(ok.gameObject);
	}

	// A pattern pad "PatternTenkey" under parent: buttons "PushBtn0..3" (SpriteRenderer + PushPatternBtn) report their number.
	public static PatternTenkey PatternPad(Transform parent, params int[] answer)
	{
		var p = SceneFile.Make<PatternTenkey>("PatternTenkey", parent);
		SceneFile.Set(p, "答え合わせするカウント", answer.Length);
		SceneFile.Set(p, "answer", answer.ToList());
		var btns = new List<SpriteRenderer>();
		for (int i = 0; i < 4; i++)
		{
			btns.Add(SceneFile.Make<SpriteRenderer>("PushBtn" + i, p.transform));
			var push = btns[i].gameObject.AddComponent<PushPatternBtn>();
			SceneFile.Set(push, "pearent", p);
			SceneFile.Set(push, "除去したい文字列", "PushBtn");
		}
		SceneFile.Set(p, "btn", btns);
		return p;
	}

	// A pattern pad in zoom view "UpPatternTenkey", reached from zoom point "BG_PatternTenkey" in room 0 (the stage's bgTenkey).
	public static PatternTenkey ZoomPatternPad(StageScene sc, params int[] answer)
	{
		SceneFile.Set(sc.Manager, "bgTenkey", sc.ZoomPoint(0, "BG_PatternTenkey"));
		return PatternPad(sc.ZoomUp("UpPatternTenkey").transform, answer);
	}

	public static void Push(PatternTenkey p, params int[] order)
	{
		foreach (int n in order) EngineHost.Tap(GameTest.Get<List<SpriteRenderer>>(p, "btn")[n].gameObject);
	}

	// With the pad zoomed up, a wrong entry: "違うみたいだ" for a second, then the line before comes back; then the
	// right entry: the stage says "solved" (common line 18).
	public static void WrongThenRight(StageScene s, Action wrong, Action right)
	{
		EngineHost.RunSeconds(0.6f);
		string before = s.WordsText.text;
		wrong();
		EngineHost.RunSeconds(0.6f);
		Assert.Equal("違うみたいだ...。", s.WordsText.text);
		EngineHost.RunSeconds(1f);
		Assert.Equal(before, s.WordsText.text);
		right();
		EngineHost.RunSeconds(0.6f);
		Assert.Equal("共通 短文18", s.WordsText.text);
	}

	// What the player taps (tapName, with a collider) holding pick-up "Item"+n whose sprite names the item.
	public static GameObject Pickup(Transform parent, string tapName, int n, string item)
	{
		var g = SceneFile.Make<BoxCollider>(tapName, parent).gameObject;
		SceneFile.Make<SpriteRenderer>("Item" + n, g.transform).sprite = new Sprite { name = item };
		return g;
	}

	public static GameObject Letter(Transform parent) { return Pickup(parent, "ItemLeter", 0, "itemLeter"); }

	// Zooms on the generic item box and taps its closed lid: whether it opened.
	public static bool OpenItemBox(StageScene s)
	{
		s.Tap(EngineHost.FindAny("BG_ItemBox"));
		s.Tap(s.ItemBoxClose);
		return s.ItemBoxOpen.activeSelf;
	}

	// Taps the letter's zoom point (the letter's item view comes up), then the letter.
	public static void TakeLetter(StageScene s, GameObject bg, GameObject letter)
	{
		s.Tap(bg);
		Assert.True(StageScene.IsUp(letter.transform.parent.gameObject));
		s.Tap(letter);
	}

	// The letter taken: it is held, the stage's clear is saved and the joint shows.
	public static void Cleared(StageScene s)
	{
		EngineHost.RunSeconds(1f);
		Assert.Contains("itemLeter", s.Items.ItemName);
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage" + s.Stage, ""));
		Assert.True(s.Joint.activeSelf);
		GameTest.AssertNoErrors();
	}
}
