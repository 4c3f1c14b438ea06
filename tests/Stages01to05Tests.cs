// Stages 1–5 played as a player would: opening talk, puzzle chain, letter and saved clear.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Stages01to05Tests : GameTest
{
	static GameObject Obj(string name, Transform parent)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent, false);
		g.AddComponent<BoxCollider>();
		return g;
	}

	// "ItemLeter" (what the player taps) holding pick-up "Item"+n whose sprite names the item.
	static GameObject Pick(string tapName, int n, string item, Transform parent)
	{
		var g = Obj(tapName, parent);
		Make<SpriteRenderer>("Item" + n, g.transform).sprite = new Sprite { name = item };
		return g;
	}

	// A number tenkey checked by its OK button: up buttons "Num"+column, displays "num_"+count.
	static NumberTenkey Tenkey(Transform parent, params int[] answer)
	{
		var t = Make<NumberTenkey>("Tenkey", parent);
		Set(t, "答え合わせのタイプ", Enum.ToObject(Get<object>(t, "答え合わせのタイプ").GetType(), 1));
		Set(t, "ボタンの名前", "Num");
		Set(t, "カウント上限値", 9);
		Set(t, "数字の基本画像名", "num_");
		Set(t, "answer", new List<int>(answer));
		var ups = new List<TenkeyBtn>();
		var shown = new List<tk2dSprite>();
		for (int i = 0; i < answer.Length; i++)
		{
			ups.Add(Make<TenkeyBtn>("Num" + i, t.transform));
			Set(ups[i], "pearent", t);
			shown.Add(Make<tk2dSprite>("Display" + i, t.transform));
		}
		Set(t, "upCountBtn", ups);
		Set(t, "downCountBtn", new List<TenkeyBtn>(new TenkeyBtn[answer.Length]));
		Set(t, "tenkeyDisplay", shown);
		var ok = Make<SpriteRenderer>("OkBtn", t.transform);
		ok.gameObject.AddComponent<BoxCollider>();
		Set(ok.gameObject.AddComponent<TenkeyOkBtn>(), "pearent", t);
		Set(t, "okBtn", ok);
		return t;
	}

	static void Enter(StageScene s, NumberTenkey t, params int[] digits)
	{
		for (int i = 0; i < digits.Length; i++)
			for (int n = 0; n < digits[i]; n++) s.Tap(t.transform.Find("Num" + i).gameObject);
		s.Tap(t.transform.Find("OkBtn").gameObject);
	}

	// A wrong number first: "違うみたいだ" for a second, then the line before comes back; then presses on to the right one.
	static void WrongThenRight(StageScene s, NumberTenkey t, int[] wrong, int[] more)
	{
		EngineHost.RunSeconds(0.6f);
		string before = s.WordsText.text;
		Enter(s, t, wrong);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal("違うみたいだ...。", s.WordsText.text);
		EngineHost.RunSeconds(1f);
		Assert.Equal(before, s.WordsText.text);
		Enter(s, t, more);
	}

	static void Cleared(StageScene s, int stage)
	{
		EngineHost.RunSeconds(1f);
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage" + stage, ""));
		Assert.Contains("itemLeter", s.Items.ItemName);
		Assert.True(s.Joint.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void Stage1_TalkThenLetterClears()
	{
		GameObject letter = null;
		var s = StageScene.Start(1, sc => letter = Pick("ItemLeter", 0, "itemLeter", sc.Rooms[0].transform));
		s.PlayOpeningTalk(true);
		Assert.Equal("true", PlayerPrefs.GetString("loveryChoose_0"));
		s.Tap(letter);
		Cleared(s, 1);
	}

	[Fact]
	public void Stage2_FlowerTenkeyOpensBoxWithLetter()
	{
		NumberTenkey t = null;
		GameObject flower = null, letter = null, up = null;
		var s = StageScene.Start(2, sc =>
		{
			flower = Pick("Itemst2Flower", 1, "st2itemFlower", sc.Rooms[1]);
			Set(sc.Manager, "tenkeyUp", sc.ZoomPoint(2, "BG_Tenkey"));
			t = Tenkey((up = sc.ZoomUp("UpTenkey")).transform, 4, 0, 7);
			sc.ItemBoxClose.collider.enabled = false;
			letter = Pick("ItemLeter", 0, "itemLeter", sc.ItemBoxOpen.transform);
		});
		s.PlayOpeningTalk(false);
		Assert.Equal("", PlayerPrefs.GetString("loveryChoose_1"));
		s.Tap(flower);
		Assert.Equal("st2itemFlower", s.Items.ItemName[0]);
		s.Tap(s.Rooms[2].Find("BG_Tenkey").gameObject);
		Assert.True(StageScene.IsUp(up));
		WrongThenRight(s, t, new[] { 4, 0, 6 }, new[] { 0, 0, 1 });
		Assert.Equal("num_7", t.transform.Find("Display2").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		Assert.False(s.Rooms[2].Find("BG_Tenkey").collider.enabled);
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf);
		s.Tap(letter);
		Cleared(s, 2);
	}

	[Fact]
	public void Stage3_KeyOpensBoxWithLetter()
	{
		GameObject key = null, letter = null;
		var s = StageScene.Start(3, sc =>
		{
			key = Pick("ItemKey", 1, "itemKey", sc.Rooms[3]);
			letter = Pick("ItemLeter", 0, "itemLeter", sc.ItemBoxOpen.transform);
		});
		s.PlayOpeningTalk(true);
		s.Tap(key);
		s.Tap(s.ItemBoxClose);
		Assert.False(s.ItemBoxOpen.activeSelf);
		s.Press(s.ItemBoxes[0]);
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf);
		Assert.False(s.OwnItems[0].enabled);
		s.Tap(letter);
		Cleared(s, 3);
	}

	[Fact]
	public void Stage4_PaperPieceOnWallTenkeyDoorLetter()
	{
		NumberTenkey t = null;
		GameObject paper = null, piece = null, wall = null, door = null, letter = null;
		var s = StageScene.Start(4, sc =>
		{
			paper = Pick("BaseSheel", 1, "st4BasePaper", sc.Rooms[2]);
			piece = Obj("BaseSheel", sc.ItemUp("st4BasePaper").transform);
			sc.ItemUp("st4itemWallDeko");
			wall = sc.RoomObject(4, "SetWallDeko");
			Set(sc.Manager, "bgTenkey", sc.ZoomPoint(4, "BG_Tenkey"));
			t = Tenkey(sc.ZoomUp("UpTenkey").transform, 2, 5, 1, 8);
			var d = Make<SpriteRenderer>("WashStandDoor", sc.Rooms[4]);
			d.gameObject.AddComponent<BoxCollider>().enabled = false;
			d.enabled = false;
			Set(sc.Manager, "washStandDoor", d);
			var bg = Make<SpriteRenderer>("BgLetter", sc.Rooms[4]);
			Set(sc.Manager, "bgLetter", bg);
			letter = Pick("ItemLeter", 0, "itemLeter", bg.transform);
			bg.gameObject.SetActive(false);
			door = d.gameObject;
		});
		s.PlayOpeningTalk(true);
		s.Tap(paper);
		s.Press(s.ItemBoxes[0]);
		s.Press(s.ItemBoxes[0]);
		s.Tap(piece);
		Assert.Equal("st4itemWallDeko", s.OwnItems[0].spriteName);
		s.Press(s.ItemBoxes[0]);
		s.Tap(wall);
		var tree = Get<SpriteRenderer[]>(s.Manager, "treeSheel");
		Assert.True(tree[0].enabled && tree[1].enabled);
		Assert.Equal("", s.Items.ItemName[0]);
		s.Tap(s.Rooms[4].Find("BG_Tenkey").gameObject);
		Enter(s, t, 2, 5, 1, 7);
		s.Tap(door);
		Assert.False(door.GetComponent<SpriteRenderer>().enabled);
		Enter(s, t, 0, 0, 0, 1);
		Assert.False(s.Rooms[4].Find("BG_Tenkey").collider.enabled);
		s.Tap(door);
		Assert.True(door.GetComponent<SpriteRenderer>().enabled);
		s.Tap(letter);
		Cleared(s, 4);
	}

	[Fact]
	public void Stage5_TenkeyBoxBatteryDuckLetter()
	{
		NumberTenkey t = null;
		GameObject battery = null, duck = null, letter = null;
		ItemZoomPoint bgBattery = null, bgLetter = null;
		var s = StageScene.Start(5, sc =>
		{
			Set(sc.Manager, "bgTenkey", sc.ZoomPoint(1, "BG_Tenkey"));
			t = Tenkey(sc.ZoomUp("UpTenkey").transform, 3, 1, 9);
			bgBattery = sc.ItemZoomPoint(1, "BG_st5itemBattery");
			battery = Pick("ItemBattery", 1, "st5itemBattery", sc.ItemUp("st5itemBattery").transform);
			duck = sc.RoomObject(6, "DuckDall");
			bgLetter = sc.ItemZoomPoint(6, "BG_itemLeter");
			var r = bgLetter.gameObject.AddComponent<SpriteRenderer>();
			r.color = new Color(1f, 1f, 1f, 0f);
			bgLetter.collider.enabled = false;
			letter = Pick("ItemLeter", 0, "itemLeter", sc.ItemUp("itemLeter").transform);
			Set(sc.Manager, "bgBattery", bgBattery);
			Set(sc.Manager, "bgLetter", bgLetter);
			bgBattery.gameObject.SetActive(false);
		});
		s.PlayOpeningTalk(true);
		s.Tap(s.ItemBoxClose);
		Assert.False(s.ItemBoxOpen.activeSelf);
		s.Tap(s.Rooms[1].Find("BG_Tenkey").gameObject);
		WrongThenRight(s, t, new[] { 3, 1, 8 }, new[] { 0, 0, 1 });
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf && bgBattery.gameObject.activeSelf);
		s.Tap(bgBattery.gameObject);
		s.Tap(battery);
		Assert.Equal("st5itemBattery", s.Items.ItemName[0]);
		Assert.False(bgBattery.gameObject.activeSelf);
		s.Tap(duck);
		Assert.False(bgLetter.collider.enabled);
		s.Press(s.ItemBoxes[0]);
		s.Tap(duck);
		var ducks = Get<SpriteRenderer[]>(s.Manager, "duckDall");
		Assert.Same(Get<Sprite[]>(s.Manager, "openMouthDuckDall")[0], ducks[0].sprite);
		EngineHost.RunSeconds(1.5f);
		Assert.True(bgLetter.GetComponent<SpriteRenderer>().color.a == 1f && bgLetter.collider.enabled);
		s.Tap(bgLetter.gameObject);
		s.Tap(letter);
		Cleared(s, 5);
	}
}
