// Stages 6-10: each stage played from the opening talk through its puzzle chain to the letter and the saved clear.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Stages06to10Tests : GameTest
{
	StageScene s;
	List<TenkeyBtn> keys;
	Tenkey pad;
	GameObject letter;

	static void SetEnum(object t, string f, int v) { Set(t, f, System.Enum.ToObject(Get<object>(t, f).GetType(), v)); }

	// Keypad of type T in zoom view "UpTenkey": one up button per column (name "Key"+column), optional OK button.
	T Tenkey<T>(int columns, int[] answer, bool ok) where T : Tenkey
	{
		var tk = Make<T>("Tenkey", s.ZoomUp("UpTenkey").transform);
		pad = tk;
		keys = new List<TenkeyBtn>();
		var shown = new List<tk2dSprite>();
		var panels = new List<SpriteRenderer>();
		for (int i = 0; i < columns; i++)
		{
			keys.Add(Make<TenkeyBtn>("Key" + i, tk.transform));
			Set(keys[i], "pearent", tk);
			shown.Add(Make<tk2dSprite>("Display" + i, tk.transform));
			panels.Add(Make<SpriteRenderer>("Panel" + i, tk.transform));
		}
		Set(tk, "ボタンの名前", "Key");
		Set(tk, "カウント上限値", 9);
		Set(tk, "upCountBtn", keys);
		Set(tk, "downCountBtn", new List<TenkeyBtn>(new TenkeyBtn[columns]));
		Set(tk, "tenkeyDisplay", shown);
		Set(tk, "spriteRendererDisplay", panels);
		Set(tk, "answer", answer.ToList());
		if (ok)
		{
			SetEnum(tk, "答え合わせのタイプ", 1);
			var b = Make<SpriteRenderer>("OkButton", tk.transform);
			b.gameObject.AddComponent<BoxCollider>();
			Set(b.gameObject.AddComponent<TenkeyOkBtn>(), "pearent", tk);
			Set(tk, "okBtn", b);
		}
		return tk;
	}

	// Counts each column up to the given digit (from wherever it is) and presses OK if there is one.
	void Enter(params int[] digits)
	{
		var tk = Get<List<int>>(pad, "count");
		for (int i = 0; i < digits.Length; i++)
			while (tk[i] != digits[i]) s.Tap(keys[i].gameObject);
		var ok = EngineHost.FindAny("OkButton");
		if (ok != null) s.Tap(ok);
	}

	// The letter: zoom point "BG_itemLeter" (off until the puzzle opens it) → view "Item_itemLeter" with "ItemLeter"
	// to tap and the sprite "Item0".
	ItemZoomPoint Letter(Transform parent)
	{
		var bg = Make<ItemZoomPoint>("BG_itemLeter", parent);
		GameObject view = s.ItemUp("itemLeter");
		letter = Make<BoxCollider>("ItemLeter", view.transform).gameObject;
		var sprite = Make<SpriteRenderer>("Item0", view.transform);
		sprite.sprite = new Sprite { name = "itemLeter" };
		return bg;
	}

	void Says(string text) { EngineHost.RunSeconds(0.6f); Assert.Equal(text, s.WordsText.text); }

	// Selects the item slot holding name.
	void Use(string name) { s.Press(s.ItemBoxes[System.Array.IndexOf(s.Items.ItemName, name)]); }

	static SpriteRenderer Sprite(GameObject g, bool shown) { var r = g.AddComponent<SpriteRenderer>(); r.enabled = shown; return r; }

	void TakeLetter(int stage, ItemZoomPoint bg)
	{
		s.Tap(bg.gameObject);
		Assert.True(StageScene.IsUp(EngineHost.FindAny("Item_itemLeter")));
		s.Tap(letter);
		EngineHost.RunFrames(3);
		Assert.Contains("itemLeter", s.Items.ItemName);
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage" + stage));
		Assert.True(s.Joint.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void Stage6_MarkPaperKeypadOpensTheBoxWithTheLetter()
	{
		ZoomPoint tenkey = null, box = null;
		ItemZoomPoint bg = null;
		s = StageScene.Start(6, x =>
		{
			s = x;
			x.RoomObject(0, "ItemMemo");
			x.Item(0, 1, "st6itemMarkPaper");
			tenkey = x.ZoomPoint(0, "BG_Tenkey");
			box = x.ZoomPoint(1, "BG_ItemBox");
			Tenkey<MarkTenkey>(3, new[] { 2, 0, 5 }, true);
			bg = Letter(x.UpItemBox.transform);
			bg.gameObject.SetActive(false);
			Set(x.Manager, "bgTenkey", tenkey);
			Set(x.Manager, "bgLetter", bg);
		});
		s.PlayOpeningTalk(true);
		s.Tap(EngineHost.FindAny("ItemMemo"));
		Assert.Equal("st6itemMarkPaper", s.OwnItems[0].spriteName);
		s.Tap(tenkey.gameObject);
		Says("共通 短文22");
		s.Press(s.ZoomClose);
		s.Tap(box.gameObject);
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxClose.activeSelf);
		s.Press(s.ZoomClose);
		s.Tap(tenkey.gameObject);
		Enter(2, 0, 4);
		Says("違うみたいだ...。");
		EngineHost.RunSeconds(0.6f);
		Enter(2, 0, 5);
		Says("共通 短文18");
		Assert.False(tenkey.collider.enabled);
		s.Press(s.ZoomClose);
		s.Tap(box.gameObject);
		Says("共通 短文21");
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf && bg.gameObject.activeSelf && !tenkey.gameObject.activeSelf);
		TakeLetter(6, bg);
	}

	[Fact]
	public void Stage7_PostCardHintKeypadOpensTheHouseAndTheBox()
	{
		ZoomPoint tenkey = null, box = null, houseView = null, stand = null;
		ItemZoomPoint bg = null;
		SpriteRenderer card = null;
		SpriteRenderer[] house = null;
		s = StageScene.Start(7, x =>
		{
			s = x;
			x.RoomObject(0, "ItemPostCard");
			x.Item(0, 1, "st7itemPostCard");
			stand = x.ZoomPoint(1, "BG_PictureStand");
			card = Sprite(Make<BoxCollider>("SetPostCard", x.ZoomUp("UpPictureStand").transform).gameObject, false);
			tenkey = x.ZoomPoint(2, "BG_Tenkey");
			Tenkey<NumberTenkey>(4, new[] { 1, 2, 2, 5 }, true);
			houseView = x.ZoomPoint(3, "BG_House");
			var up = x.ZoomUp("UpHouse").transform;
			house = new[] { Sprite(Make<BoxCollider>("CloseHouse", up).gameObject, true), Sprite(Make<BoxCollider>("OpenHouse", up).gameObject, true) };
			house[0].collider.enabled = false;
			house[1].gameObject.SetActive(false);
			box = x.ZoomPoint(3, "BG_ItemBox");
			bg = Letter(x.UpItemBox.transform);
			bg.gameObject.SetActive(false);
			Set(x.Manager, "bgTenkey", tenkey);
			Set(x.Manager, "bgLetter", bg);
			Set(x.Manager, "house", house);
		});
		s.PlayOpeningTalk(true);
		s.Tap(EngineHost.FindAny("ItemPostCard"));
		s.Tap(stand.gameObject);
		Says("st7 短文1");
		Use("st7itemPostCard");
		s.Tap(card.gameObject);
		Assert.True(card.enabled && s.Items.ItemName.All(n => n == ""));
		Says("st7 短文3");
		s.Press(s.ZoomClose);
		s.Tap(tenkey.gameObject);
		Says("共通 短文23");
		Enter(1, 2, 2, 4);
		Says("違うみたいだ...。");
		EngineHost.RunSeconds(0.6f);
		Enter(1, 2, 2, 5);
		Says("共通 短文18");
		s.Press(s.ZoomClose);
		s.Tap(houseView.gameObject);
		Says("st7 短文4");
		s.Tap(house[0].gameObject);
		Assert.True(house[1].gameObject.activeSelf && !house[0].gameObject.activeSelf);
		Says("st7 短文5");
		s.Press(s.ZoomClose);
		s.Tap(box.gameObject);
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf && bg.gameObject.activeSelf);
		TakeLetter(7, bg);
	}

	[Fact]
	public void Stage8_ThreeButtonsSetInTheRightOrderOpenTheBox()
	{
		ZoomPoint baseView = null, box = null;
		ItemZoomPoint bg = null;
		var set = new SpriteRenderer[3];
		var took = new SpriteRenderer[3];
		s = StageScene.Start(8, x =>
		{
			s = x;
			baseView = x.ZoomPoint(1, "BG_BtnBase");
			var up = x.ZoomUp("UpBtnBase").transform;
			for (int i = 0; i < 3; i++)
			{
				took[i] = Sprite(x.RoomObject(0, "ItemButton" + i), true);
				x.Item(0, i + 1, "st8itemBottun" + i);
				set[i] = Sprite(Make<BoxCollider>("SetButton" + i, up).gameObject, false);
			}
			box = x.ZoomPoint(2, "BG_ItemBox");
			bg = Letter(x.UpItemBox.transform);
			bg.gameObject.SetActive(false);
			Set(x.Manager, "bgTenkey", baseView);
			Set(x.Manager, "bgLetter", bg);
			Set(x.Manager, "bgButton", took);
			Set(x.Manager, "setButton", set);
			Set(x.Manager, "answer", new[] { "st8itemBottun2", "st8itemBottun0", "st8itemBottun1" });
		});
		s.PlayOpeningTalk(true);
		for (int i = 0; i < 3; i++) s.Tap(took[i].gameObject);
		Assert.Equal(new[] { "st8itemBottun0", "st8itemBottun1", "st8itemBottun2", "" }, s.Items.ItemName);
		Assert.True(took.All(b => !b.gameObject.activeSelf));
		s.Tap(baseView.gameObject);
		Says("共通 短文24");
		for (int i = 0; i < 3; i++) { Use("st8itemBottun" + i); s.Tap(set[i].gameObject); }
		Assert.True(set.All(b => b.enabled && !b.collider.enabled));
		Says("違うみたいだ...。");
		EngineHost.RunSeconds(0.6f);
		Assert.True(set.All(b => !b.enabled && b.collider.enabled));
		Assert.Equal(3, s.Items.ItemName.Count(n => n.StartsWith("st8itemBottun")));
		foreach (int i in new[] { 2, 0, 1 }) { Use("st8itemBottun" + i); s.Tap(set[System.Array.IndexOf(new[] { 2, 0, 1 }, i)].gameObject); }
		Says("共通 短文18");
		Assert.False(baseView.collider.enabled);
		s.Press(s.ZoomClose);
		s.Tap(box.gameObject);
		Says("共通 短文21");
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf && bg.gameObject.activeSelf);
		TakeLetter(8, bg);
	}

	[Fact]
	public void Stage9_CorkMemoAndPatternOpenTheWashStand()
	{
		ZoomPoint bottle = null, pattern = null;
		ItemZoomPoint memo = null, bg = null;
		GameObject cork = null, door = null;
		var push = new SpriteRenderer[4];
		var bottles = new SpriteRenderer[2];
		s = StageScene.Start(9, x =>
		{
			s = x;
			bottle = x.ZoomPoint(0, "BG_Bottle");
			var up = x.ZoomUp("UpBottle").transform;
			cork = Make<BoxCollider>("Cork", up).gameObject;
			bottles[0] = Sprite(Make<Transform>("BottleWithMemo", up).gameObject, true);
			bottles[1] = Sprite(Make<Transform>("EmptyBottle", up).gameObject, false);
			memo = Make<ItemZoomPoint>("BG_st9itemMemo", up);
			memo.collider.enabled = false;
			var view = x.ItemUp("st9itemMemo").transform;
			Make<BoxCollider>("ItemMemo", view);
			Make<SpriteRenderer>("Item1", view).sprite = new Sprite { name = "st9itemMemo" };
			pattern = x.ZoomPoint(1, "BG_PatternTenkey");
			var pad = x.ZoomUp("UpPatternTenkey").transform;
			for (int i = 0; i < 4; i++) push[i] = Sprite(Make<BoxCollider>("PushBtn" + i, pad).gameObject, true);
			door = x.RoomObject(2, "WashStandDoor");
			Sprite(door, false);
			door.collider.enabled = false;
			bg = Letter(x.Rooms[2]);
			bg.gameObject.SetActive(false);
			Set(x.Manager, "bgTenkey", pattern);
			Set(x.Manager, "bgLetter", bg);
			Set(x.Manager, "bgMemo", memo);
			Set(x.Manager, "pushBtn", push);
			Set(x.Manager, "bgBottle", bottles);
			Set(x.Manager, "washStandDoor", door.GetComponent<SpriteRenderer>());
			Set(x.Manager, "answer", new[] { 3, 1, 0, 2 });
		});
		s.PlayOpeningTalk(true);
		s.Tap(bottle.gameObject);
		Says("st9 短文0");
		s.Tap(cork);
		Assert.False(cork.activeSelf);
		Says("st9 短文1");
		s.Tap(memo.gameObject);
		Says("st9 短文3");
		s.Tap(EngineHost.FindAny("ItemMemo"));
		Assert.Equal("st9itemMemo", s.Items.ItemName[0]);
		Assert.True(!bottles[0].enabled && bottles[1].enabled);
		s.Press(s.ZoomClose);
		s.Tap(pattern.gameObject);
		Says("共通 短文25");
		foreach (int i in new[] { 3, 1, 2, 0 }) s.Tap(push[i].gameObject);
		Says("違うみたいだ...。");
		s.Tap(door);
		Assert.False(door.GetComponent<SpriteRenderer>().enabled);
		EngineHost.RunSeconds(0.6f);
		foreach (int i in new[] { 3, 1, 0, 2 }) s.Tap(push[i].gameObject);
		Says("共通 短文18");
		Assert.True(push.All(b => !b.collider.enabled) && !pattern.collider.enabled);
		s.Press(s.ZoomClose);
		s.Tap(door);
		Assert.True(door.GetComponent<SpriteRenderer>().enabled && bg.gameObject.activeSelf);
		TakeLetter(9, bg);
	}

	[Fact]
	public void Stage10_PanelKeypadOpensTheBoxHoldingTheLetter()
	{
		ZoomPoint tenkey = null, box = null;
		ItemZoomPoint bg = null;
		s = StageScene.Start(10, x =>
		{
			s = x;
			tenkey = x.ZoomPoint(0, "BG_Tenkey");
			var tk = Tenkey<PanelTenkey>(3, new[] { 3, 1, 4 }, false);
			Set(tk, "panelSprite", Enumerable.Range(0, 10).Select(i => new Sprite { name = "panel" + i }).ToList());
			box = x.ZoomPoint(1, "BG_ItemBox");
			bg = Letter(x.ItemBoxOpen.transform);
			Set(x.Manager, "bgTenkey", tenkey);
		});
		s.PlayOpeningTalk(true);
		s.Tap(tenkey.gameObject);
		Says("共通 短文23");
		Enter(3, 1, 3);
		Assert.Equal("panel3", EngineHost.FindAny("Panel2").GetComponent<SpriteRenderer>().sprite.name);
		s.Press(s.ZoomClose);
		s.Tap(box.gameObject);
		s.Tap(s.ItemBoxClose);
		Assert.False(s.ItemBoxOpen.activeSelf);
		s.Press(s.ZoomClose);
		s.Tap(tenkey.gameObject);
		Enter(3, 1, 4);
		Says("共通 短文18");
		Assert.False(tenkey.collider.enabled);
		s.Press(s.ZoomClose);
		s.Tap(box.gameObject);
		Says("共通 短文21");
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf && !s.ItemBoxClose.activeSelf);
		TakeLetter(10, bg);
	}
}
