// Stages 11–15 played as a player would: opening talk, puzzle chain, letter and saved clear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Stages11to15Tests : GameTest
{
	static GameObject Obj(string name, Transform parent, bool collider = true)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent, false);
		if (collider) g.AddComponent<BoxCollider>();
		return g;
	}

	// What the player taps (tapName) holding pick-up "Item"+n whose sprite names the item.
	static GameObject Pick(string tapName, int n, string item, Transform parent)
	{
		var g = Obj(tapName, parent);
		Make<SpriteRenderer>("Item" + n, g.transform).sprite = new Sprite { name = item };
		return g;
	}

	static SpriteRenderer Rend(string name, Transform parent, bool collider = false)
	{
		var r = Make<SpriteRenderer>(name, parent);
		if (collider) r.gameObject.AddComponent<BoxCollider>();
		return r;
	}

	// A tenkey checked by its OK button: up buttons "Key"+column, displays "Disp"/"Panel"+column.
	static T Keypad<T>(Transform parent, int limit, params int[] answer) where T : Tenkey
	{
		var t = Make<T>("Tenkey", parent);
		Set(t, "答え合わせのタイプ", Enum.ToObject(Get<object>(t, "答え合わせのタイプ").GetType(), 1));
		Set(t, "ボタンの名前", "Key");
		Set(t, "カウント上限値", limit);
		Set(t, "answer", new List<int>(answer));
		var ups = new List<TenkeyBtn>();
		for (int i = 0; i < answer.Length; i++)
		{
			ups.Add(Make<TenkeyBtn>("Key" + i, t.transform));
			Set(ups[i], "pearent", t);
		}
		Set(t, "upCountBtn", ups);
		Set(t, "downCountBtn", new List<TenkeyBtn>(new TenkeyBtn[answer.Length]));
		Set(t, "tenkeyDisplay", answer.Select((a, i) => Make<tk2dSprite>("Disp" + i, t.transform)).ToList());
		Set(t, "spriteRendererDisplay", answer.Select((a, i) => Rend("Panel" + i, t.transform)).ToList());
		var ok = Rend("OkBtn", t.transform, true);
		Set(ok.gameObject.AddComponent<TenkeyOkBtn>(), "pearent", t);
		Set(t, "okBtn", ok);
		return t;
	}

	static void Enter(StageScene s, Tenkey t, params int[] digits)
	{
		for (int i = 0; i < digits.Length; i++)
			for (int n = 0; n < digits[i]; n++) s.Tap(t.transform.Find("Key" + i).gameObject);
		s.Tap(t.transform.Find("OkBtn").gameObject);
	}

	// A pattern pad: buttons "PushBtn0..3" report their number to the PatternTenkey.
	static PatternTenkey Pattern(Transform parent, params int[] answer)
	{
		var p = Make<PatternTenkey>("PatternTenkey", parent);
		Set(p, "答え合わせするカウント", answer.Length);
		Set(p, "answer", new List<int>(answer));
		var btns = new List<SpriteRenderer>();
		for (int i = 0; i < 4; i++)
		{
			btns.Add(Rend("PushBtn" + i, p.transform));
			var push = btns[i].gameObject.AddComponent<PushPatternBtn>();
			Set(push, "pearent", p);
			Set(push, "除去したい文字列", "PushBtn");
		}
		Set(p, "btn", btns);
		return p;
	}

	static void Push(StageScene s, PatternTenkey p, params int[] seq)
	{
		foreach (int n in seq) s.Tap(p.transform.Find("PushBtn" + n).gameObject);
	}

	// Zooms on the pad (its line shown in full), a wrong entry: "違うみたいだ" for a second, the line before comes back.
	static void ZoomThenWrong(StageScene s, string bgName, Action wrong)
	{
		s.Tap(GameObject.Find(bgName));
		EngineHost.RunSeconds(0.5f);
		string before = s.WordsText.text;
		wrong();
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("違うみたいだ...。", s.WordsText.text);
		EngineHost.RunSeconds(1f);
		Assert.Equal(before, s.WordsText.text);
	}

	static void Solved(StageScene s, ZoomPoint bgTenkey)
	{
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("共通 短文18", s.WordsText.text);
		Assert.False(bgTenkey.collider.enabled);
	}

	// Selects the slot holding item (one press), or opens its item view too (two presses).
	static void Select(StageScene s, string item, int presses = 1)
	{
		int slot = Array.IndexOf(s.Items.ItemName, item);
		Assert.True(slot >= 0, item + " not held");
		for (int i = 0; i < presses; i++) s.Press(s.ItemBoxes[slot]);
	}

	// Waits for the line to be shown in full (a press would only complete it), then presses the close button.
	static void Close(StageScene s, UIEventTrigger b)
	{
		EngineHost.RunSeconds(0.5f);
		s.Press(b);
	}

	static void Cleared(StageScene s, int stage)
	{
		EngineHost.RunSeconds(1f);
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage" + stage, ""));
		Assert.Equal("true", PlayerPrefs.GetString("loveryChoose_" + (stage - 1), ""));
		Assert.Contains("itemLeter", s.Items.ItemName);
		Assert.True(s.Joint.activeSelf);
		AssertNoErrors();
	}

	// The letter's item view "Item_Letter" (reached by ItemZoomPoint bgLetter, hidden at first) holds "ItemLeter".
	static ItemZoomPoint LetterView(StageScene sc, out GameObject letter)
	{
		var bg = sc.ItemZoomPoint(1, "BG_Letter");
		letter = Pick("ItemLeter", 0, "itemLeter", sc.ItemUp("Letter").transform);
		Set(sc.Manager, "bgLetter", bg);
		bg.gameObject.SetActive(false);
		return bg;
	}

	static void TakeLetter(StageScene s, ItemZoomPoint bg, GameObject letter)
	{
		s.Tap(bg.gameObject);
		Assert.True(StageScene.IsUp(letter.transform.parent.gameObject));
		s.Tap(letter);
	}

	[Fact]
	public void Stage11_PanelCodeOpensDrawerBerryThenLetter()
	{
		PanelTenkey t = null; ZoomPoint bgTenkey = null; ItemZoomPoint bgLetter = null;
		GameObject letter = null, drawer = null, berry = null, red = null, move = null;
		SpriteRenderer[] nails = null;
		var s = StageScene.Start(11, sc =>
		{
			Set(sc.Manager, "bgTenkey", bgTenkey = sc.ZoomPoint(0, "BG_Tenkey"));
			t = Keypad<PanelTenkey>(sc.ZoomUp("UpTenkey").transform, 3, 2, 1, 3);
			Set(t, "panelSprite", Enumerable.Range(0, 4).Select(i => new Sprite { name = "panel" + i }).ToList());
			drawer = sc.RoomObject(2, "KitchenDrawer");
			berry = Rend("RemoveBerry", sc.Rooms[2], true).gameObject;
			Set(sc.Manager, "bgBerry", berry.GetComponent<SpriteRenderer>());
			berry.SetActive(false);
			bgLetter = LetterView(sc, out letter);
			Set(sc.Manager, "manicure", nails = new[] { Rend("Nail0", sc.Rooms[3]), Rend("Nail1", sc.Rooms[3]) });
			move = sc.RoomObject(3, "MoveManicure1");
			red = Pick("ItemManicureRed", 1, "st11itemPolishRed", sc.Rooms[3]);
		});
		s.PlayOpeningTalk(true);
		s.Tap(move);
		EngineHost.RunSeconds(0.6f);
		Assert.False(move.activeSelf);
		Assert.Equal(2.3f, nails[1].transform.localPosition.y, 3);
		s.Tap(red);
		Assert.Equal("st11itemPolishRed", s.Items.ItemName[0]);
		s.Tap(drawer);
		Assert.False(berry.activeSelf);
		ZoomThenWrong(s, "BG_Tenkey", () => Enter(s, t, 2, 1, 2));
		Enter(s, t, 0, 0, 1);
		Assert.Equal("panel3", t.transform.Find("Panel2").GetComponent<SpriteRenderer>().sprite.name);
		Solved(s, bgTenkey);
		Close(s, s.ZoomClose);
		s.Tap(drawer);
		Assert.True(berry.activeSelf);
		s.Tap(berry);
		Assert.False(berry.activeSelf);
		TakeLetter(s, bgLetter, letter);
		Cleared(s, 11);
	}

	[Fact]
	public void Stage12_PatternOpensBoxLitLighterOpensBigBoxWithLetter()
	{
		PatternTenkey p = null; ZoomPoint bgTenkey = null;
		GameObject boxLighter = null, viewLighter = null, closeBox = null, openBox = null, letter = null;
		var s = StageScene.Start(12, sc =>
		{
			Set(sc.Manager, "bgTenkey", bgTenkey = sc.ZoomPoint(0, "BG_PatternTenkey"));
			p = Pattern(sc.ZoomUp("UpPatternTenkey").transform, 2, 0, 3);
			sc.ZoomPoint(1, "BG_ItemBox");
			boxLighter = Pick("ItemLighter", 1, "st12itemLighter", sc.ItemBoxOpen.transform);
			var lit = Rend("ItemLighter", sc.ItemUp("st12itemLighter").transform, true);
			viewLighter = lit.gameObject;
			Set(sc.Manager, "lighter", lit);
			sc.ZoomPoint(2, "BG_st12ItemBox");
			var big = sc.ZoomUp("Upst12ItemBox").transform;
			closeBox = Rend("CloseBox", big, true).gameObject;
			var open = Rend("OpenBox", big);
			openBox = open.gameObject;
			letter = Pick("ItemLeter", 0, "itemLeter", open.transform);
			Set(sc.Manager, "st12ItemBox", new[] { closeBox.GetComponent<SpriteRenderer>(), open });
			openBox.SetActive(false);
		});
		s.PlayOpeningTalk(true);
		s.Tap(GameObject.Find("BG_ItemBox"));
		s.Tap(s.ItemBoxClose);
		Assert.False(s.ItemBoxOpen.activeSelf);
		Close(s, s.ZoomClose);
		ZoomThenWrong(s, "BG_PatternTenkey", () => Push(s, p, 2, 3, 0));
		Push(s, p, 2, 0, 3);
		Solved(s, bgTenkey);
		Close(s, s.ZoomClose);
		s.Tap(GameObject.Find("BG_ItemBox"));
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf);
		s.Tap(boxLighter);
		Select(s, "st12itemLighter", 2);
		Assert.True(StageScene.IsUp(viewLighter.transform.parent.gameObject));
		s.Tap(viewLighter);
		Assert.Equal("onFireLighter", viewLighter.GetComponent<SpriteRenderer>().sprite.name);
		Close(s, s.ItemClose);
		Close(s, s.ZoomClose);
		s.Tap(GameObject.Find("BG_st12ItemBox"));
		Select(s, "st12itemLighter");
		s.Tap(closeBox);
		Assert.DoesNotContain("st12itemLighter", s.Items.ItemName);
		s.Tap(closeBox);
		Assert.False(closeBox.activeSelf);
		Assert.True(openBox.activeSelf);
		s.Tap(letter);
		Cleared(s, 12);
	}

	[Fact]
	public void Stage13_InkedStampMarksPatternDoorLetter()
	{
		PatternTenkey p = null; ZoomPoint bgTenkey = null; ItemZoomPoint bgLetter = null;
		GameObject stamp = null, ink = null, door = null, letter = null;
		SpriteRenderer[] marks = null;
		var s = StageScene.Start(13, sc =>
		{
			Set(sc.Manager, "bgTenkey", bgTenkey = sc.ZoomPoint(0, "BG_PatternTenkey"));
			p = Pattern(sc.ZoomUp("UpPatternTenkey").transform, 1, 3, 2, 0);
			stamp = Pick("StampOff", 2, "st13itemStamp0", sc.Rooms[1]);
			ink = Pick("Ink", 1, "st13itemInk", sc.Rooms[2]);
			Make<SpriteRenderer>("Item3", ink.transform).sprite = new Sprite { name = "st13itemStamp1" };
			sc.ItemUp("st13itemStamp1");
			sc.ZoomPoint(3, "BG_Note");
			var note = sc.ZoomUp("UpNote").transform;
			marks = Enumerable.Range(0, 5).Select(i => Rend("SetStamp" + i, note, true)).ToArray();
			foreach (var m in marks) m.enabled = false;
			Set(sc.Manager, "stampMark", marks);
			door = sc.RoomObject(4, "WashStandDoor");
			bgLetter = LetterView(sc, out letter);
		});
		s.PlayOpeningTalk(true);
		s.Tap(stamp);
		s.Tap(ink);
		Select(s, "st13itemStamp0");
		s.Tap(ink);
		Assert.Equal(new[] { "st13itemStamp1", "", "", "" }, s.Items.ItemName);
		Close(s, s.ItemClose);
		s.Tap(GameObject.Find("BG_Note"));
		Select(s, "st13itemStamp1");
		foreach (var m in marks) s.Tap(m.gameObject);
		Assert.All(marks, m => Assert.True(m.enabled && !m.collider.enabled));
		Assert.DoesNotContain("st13itemStamp1", s.Items.ItemName);
		Close(s, s.ZoomClose);
		s.Tap(door);
		Assert.False(bgLetter.gameObject.activeSelf);
		ZoomThenWrong(s, "BG_PatternTenkey", () => Push(s, p, 1, 3, 0, 2));
		Push(s, p, 1, 3, 2, 0);
		Solved(s, bgTenkey);
		Close(s, s.ZoomClose);
		s.Tap(door);
		Assert.True(bgLetter.gameObject.activeSelf);
		TakeLetter(s, bgLetter, letter);
		Cleared(s, 13);
	}

	[Fact]
	public void Stage14_ToiFlowerShowsHintKanaOpensBoxWithLetter()
	{
		KanaTenkey t = null; ZoomPoint bgTenkey = null;
		GameObject flower = null, pot = null, letter = null;
		SpriteRenderer[] set = null, hints = null;
		var s = StageScene.Start(14, sc =>
		{
			Set(sc.Manager, "bgTenkey", bgTenkey = sc.ZoomPoint(0, "BG_Tenkey"));
			t = Keypad<KanaTenkey>(sc.ZoomUp("UpTenkey").transform, 4, 3, 1);
			Set(t, "かなの基本画像名", "kana_");
			Set(t, "kana", new List<string> { "あ", "い", "う", "え", "お" });
			var onPot = Rend("ItemToiFlower", sc.Rooms[1], true);
			flower = onPot.gameObject;
			Make<SpriteRenderer>("Item1", onPot.transform).sprite = new Sprite { name = "st14itemFlower" };
			Set(sc.Manager, "bgToiFlowerOnPot", onPot);
			pot = sc.RoomObject(2, "SetToiFlower");
			Set(sc.Manager, "setToiFlower", set = new[] { Rend("Toi0", pot.transform), Rend("Toi1", pot.transform) });
			Set(sc.Manager, "hintMark", hints = new[] { Rend("Hint0", pot.transform), Rend("Hint1", pot.transform) });
			foreach (var r in set.Concat(hints)) r.enabled = false;
			foreach (var r in hints) r.color = new Color(1f, 1f, 1f, 0f);
			letter = Pick("ItemLeter", 0, "itemLeter", sc.ItemBoxOpen.transform);
			sc.ZoomPoint(3, "BG_ItemBox");
		});
		s.PlayOpeningTalk(true);
		s.Tap(flower);
		Assert.False(flower.activeSelf);
		Select(s, "st14itemFlower");
		s.Tap(pot);
		EngineHost.RunSeconds(1f);
		Assert.All(set, r => Assert.True(r.enabled));
		Assert.All(hints, r => Assert.Equal(1f, r.color.a, 2));
		Assert.Equal("st14 短文7", s.WordsText.text);
		Assert.DoesNotContain("st14itemFlower", s.Items.ItemName);
		s.Tap(GameObject.Find("BG_ItemBox"));
		s.Tap(s.ItemBoxClose);
		Assert.False(s.ItemBoxOpen.activeSelf);
		Close(s, s.ZoomClose);
		ZoomThenWrong(s, "BG_Tenkey", () => Enter(s, t, 3, 0));
		Enter(s, t, 0, 1);
		Assert.Equal("kana_い", t.transform.Find("Disp1").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		Solved(s, bgTenkey);
		Close(s, s.ZoomClose);
		s.Tap(GameObject.Find("BG_ItemBox"));
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf);
		s.Tap(letter);
		Cleared(s, 14);
	}

	[Fact]
	public void Stage15_ToastedBreadThenCodeDoorLetter()
	{
		NumberTenkey t = null; ZoomPoint bgTenkey = null; ItemZoomPoint bgLetter = null;
		GameObject dish = null, toaster = null, door = null, letter = null;
		SpriteRenderer bread = null, pan = null; SpriteRenderer[] lamps = null;
		var s = StageScene.Start(15, sc =>
		{
			Set(sc.Manager, "bgTenkey", bgTenkey = sc.ZoomPoint(0, "BG_Tenkey"));
			t = Keypad<NumberTenkey>(sc.ZoomUp("UpTenkey").transform, 9, 5, 2, 4);
			Set(t, "数字の基本画像名", "num_");
			dish = Pick("ItemBreadOnDish", 1, "st15itemPanOnDish", sc.Rooms[1]);
			toaster = sc.RoomObject(2, "ToaSter");
			Set(sc.Manager, "lamp", lamps = new[] { Rend("LampOff", toaster.transform), Rend("LampOn", toaster.transform) });
			lamps[1].enabled = false;
			bread = Rend("ItemBread", toaster.transform, true);
			bread.enabled = bread.collider.enabled = false;
			bread.gameObject.AddComponent<Animation>();
			Make<SpriteRenderer>("Item2", bread.transform).sprite = new Sprite { name = "st15itemPan" };
			pan = Rend("PanInToaster", toaster.transform);
			pan.gameObject.SetActive(false);
			Set(sc.Manager, "breadOnToaster", bread);
			Set(sc.Manager, "bgPanToster", pan);
			door = sc.RoomObject(4, "WashStandDoor");
			bgLetter = LetterView(sc, out letter);
		});
		s.PlayOpeningTalk(true);
		s.Tap(dish);
		Select(s, "st15itemPanOnDish");
		s.Tap(toaster);
		Assert.True(bread.enabled && lamps[1].enabled && !lamps[0].enabled && pan.gameObject.activeSelf);
		Assert.False(toaster.collider.enabled);
		EngineHost.RunSeconds(2.5f);
		Assert.True(lamps[0].enabled && !lamps[1].enabled && bread.animation.isPlaying && !bread.collider.enabled);
		EngineHost.RunSeconds(0.7f);
		Assert.True(bread.collider.enabled);
		s.Tap(bread.gameObject);
		Assert.False(pan.gameObject.activeSelf);
		Assert.Contains("st15itemPan", s.Items.ItemName);
		s.Tap(door);
		Assert.False(bgLetter.gameObject.activeSelf);
		ZoomThenWrong(s, "BG_Tenkey", () => Enter(s, t, 5, 2, 3));
		Enter(s, t, 0, 0, 1);
		Assert.Equal("num_4", t.transform.Find("Disp2").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		Solved(s, bgTenkey);
		Close(s, s.ZoomClose);
		s.Tap(door);
		Assert.True(bgLetter.gameObject.activeSelf);
		TakeLetter(s, bgLetter, letter);
		Cleared(s, 15);
	}
}
