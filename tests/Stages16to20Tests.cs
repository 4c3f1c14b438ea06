// Stages 16–20 played as a player would: opening talk, puzzle chain, letter and saved clear; stage 20's two ends.
using System;
using System.Collections.Generic;
using System.Linq;
using EscapeGameData;
using UnityEngine;
using Xunit;

public class Stages16to20Tests : GameTest
{
	static Animation Anim(string name, float length)
	{
		var a = new GameObject(name).AddComponent<Animation>();
		a.length = length;
		return a;
	}

	// Taps on at a reading pace (not while a defence collider blocks the screen) until the game loads a scene.
	static void TalkUntilLoad(StageScene s)
	{
		for (int n = 0; EngineHost.LastLoadRequest == null; n++)
		{
			Assert.True(n < 2000 && !s.Choosing, "no scene load, line " + Get<int>(s.Manager, "serifCount"));
			bool blocked = s.Defence.gameObject.activeSelf && s.Defence.collider.enabled || s.UIDefence.gameObject.activeSelf && s.UIDefence.collider.enabled;
			if (!blocked) s.Advance();
			EngineHost.RunSeconds(0.5f);
		}
	}

	// A tap target under parent whose pick-up sprite "Item"+n (named item) sits on it.
	static GameObject Pickup(Transform parent, string name, int n, string item)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent, false);
		g.AddComponent<BoxCollider>();
		Make<SpriteRenderer>("Item" + n, g.transform).sprite = new Sprite { name = item };
		return g;
	}

	// A number tenkey with an OK button in zoom view "UpTenkey", reached from "BG_Tenkey" (the stage's bgTenkey) in room 0.
	static NumberTenkey Tenkey(StageScene sc, params int[] answer)
	{
		Set(sc.Manager, "bgTenkey", sc.ZoomPoint(0, "BG_Tenkey"));
		Transform up = sc.ZoomUp("UpTenkey").transform;
		var t = Make<NumberTenkey>("NumberTenkey", up);
		var ups = new List<TenkeyBtn>();
		var show = new List<tk2dSprite>();
		for (int i = 0; i < answer.Length; i++)
		{
			ups.Add(Make<TenkeyBtn>("Btn" + i, up));
			Set(ups[i], "pearent", t);
			show.Add(Make<tk2dSprite>("Digit" + i, up));
		}
		var ok = Make<SpriteRenderer>("OkBtn", up);
		ok.gameObject.AddComponent<BoxCollider>();
		Set(ok.gameObject.AddComponent<TenkeyOkBtn>(), "pearent", t);
		Set(t, "答え合わせのタイプ", Enum.ToObject(typeof(Tenkey).GetNestedType("AnswerCheckType", System.Reflection.BindingFlags.NonPublic), 1));
		Set(t, "ボタンの名前", "Btn");
		Set(t, "カウント上限値", 9);
		Set(t, "数字の基本画像名", "数字_");
		Set(t, "answer", answer.ToList());
		Set(t, "upCountBtn", ups);
		Set(t, "downCountBtn", new List<TenkeyBtn>(new TenkeyBtn[answer.Length]));
		Set(t, "tenkeyDisplay", show);
		Set(t, "okBtn", ok);
		return t;
	}

	static GameObject Find(string name) { return EngineHost.FindAny(name); }

	// Opens the tenkey, enters digits and presses OK.
	static void Enter(StageScene s, params int[] digits)
	{
		if (!EscapeGame.isZoomUp) s.Tap(Find("BG_Tenkey"));
		for (int i = 0; i < digits.Length; i++)
			while (Get<List<int>>(Find("NumberTenkey").GetComponent<NumberTenkey>(), "count")[i] != digits[i]) s.Tap(Find("Btn" + i));
		s.Tap(Find("OkBtn"));
		EngineHost.RunSeconds(0.6f);
	}

	// A wrong code first (the man says so), then the right one: the stage says "solved" (common line 18).
	static void SolveTenkey(StageScene s, int[] wrong, int[] right, Action<StageScene, int[]> enter = null)
	{
		enter = enter ?? Enter;
		enter(s, wrong);
		Assert.Equal("違うみたいだ...。", s.WordsText.text);
		EngineHost.RunSeconds(0.5f);
		enter(s, right);
		Assert.Equal("共通 短文18", s.WordsText.text);
	}

	static void CloseZooms(StageScene s)
	{
		for (int n = 0; EscapeGame.isItemZoomUp && n < 5; n++) s.Press(s.ItemClose);
		for (int n = 0; EscapeGame.isZoomUp && n < 5; n++) s.Press(s.ZoomClose);
	}

	// Letter taken: the stage is cleared and saved, the joint shows.
	static void AssertCleared(StageScene s)
	{
		EngineHost.RunFrames(2);
		Assert.Contains("itemLeter", s.Items.ItemName);
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage" + s.Stage, ""));
		Assert.True(s.Joint.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void Stage16_SlippersCodeItemBoxLetter()
	{
		var s = StageScene.Start(16, sc =>
		{
			Pickup(sc.Rooms[0], "ItemSlipperLeft", 1, "st16itemSlipperLeft");
			Pickup(sc.Rooms[0], "ItemSlipperRight", 2, "st16itemSlipperRight");
			Pickup(sc.Rooms[0], "Slipper", 3, "st16itemSlipper");
			sc.ItemUp("st16itemSlipper");
			sc.ZoomPoint(0, "BG_ItemBox");
			Pickup(sc.ItemBoxOpen.transform, "ItemLeter", 0, "itemLeter");
			Tenkey(sc, 1, 6);
		});
		s.PlayOpeningTalk(true);
		s.Tap(Find("ItemSlipperLeft"));
		s.Tap(Find("ItemSlipperRight"));
		Assert.Equal(new[] { "st16itemSlipperLeft", "st16itemSlipperRight" }, s.Items.ItemName.Take(2));
		s.Press(s.ItemBoxes[1]);
		s.Tap(Find("ItemSlipperLeft"));
		Assert.Equal(new[] { "st16itemSlipper", "", "", "" }, s.Items.ItemName);
		Assert.True(StageScene.IsUp(Find("Item_st16itemSlipper")));
		CloseZooms(s);
		s.Tap(Find("BG_ItemBox"));
		s.Tap(s.ItemBoxClose);
		Assert.False(s.ItemBoxOpen.activeSelf);
		CloseZooms(s);
		SolveTenkey(s, new[] { 0, 0 }, new[] { 1, 6 });
		CloseZooms(s);
		s.Tap(Find("BG_ItemBox"));
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf);
		s.Tap(Find("ItemLeter"));
		AssertCleared(s);
	}

	// A pattern tenkey in "UpPatternTenkey" (from "BG_PatternTenkey", the stage's bgTenkey): buttons "Pattern0..3".
	static void PatternTenkey(StageScene sc, params int[] answer)
	{
		Set(sc.Manager, "bgTenkey", sc.ZoomPoint(0, "BG_PatternTenkey"));
		Transform up = sc.ZoomUp("UpPatternTenkey").transform;
		var t = Make<PatternTenkey>("PatternTenkey", up);
		var btns = new List<SpriteRenderer>();
		for (int i = 0; i < 4; i++)
		{
			btns.Add(Make<SpriteRenderer>("Pattern" + i, up));
			var b = btns[i].gameObject.AddComponent<PushPatternBtn>();
			Set(b, "pearent", t);
			Set(b, "除去したい文字列", "Pattern");
		}
		Set(t, "答え合わせするカウント", answer.Length);
		Set(t, "btn", btns);
		Set(t, "answer", answer.ToList());
	}

	static void PressPattern(StageScene s, int[] pattern)
	{
		if (!EscapeGame.isZoomUp) s.Tap(Find("BG_PatternTenkey"));
		foreach (int n in pattern) s.Tap(Find("Pattern" + n));
		EngineHost.RunSeconds(0.6f);
	}

	[Fact]
	public void Stage17_BathPowderSealPatternWashStandLetter()
	{
		SpriteRenderer[] dac = null;
		var s = StageScene.Start(17, sc =>
		{
			sc.RoomObject(0, "KitchenDrawer");
			var bath = sc.ZoomPoint(0, "BG_BathPowder");
			bath.gameObject.SetActive(false);
			Set(sc.Manager, "bgBathPowder", bath);
			Pickup(sc.ZoomUp("UpBathPowder").transform, "ItemBathPowder", 1, "st17itemBathPawder");
			Pickup(sc.Rooms[0], "ItemSeal", 2, "st17itemSeal");
			var seal = Make<SpriteRenderer>("SetSeal", sc.ItemUp("st17itemBathPawder").transform);
			seal.gameObject.AddComponent<BoxCollider>();
			seal.enabled = false;
			sc.ZoomPoint(0, "BG_Dac");
			sc.ZoomUp("UpDac").AddComponent<BoxCollider>();
			dac = new[] { Make<SpriteRenderer>("Dac0", null), Make<SpriteRenderer>("Dac1", null) };
			Set(sc.Manager, "dac", dac);
			PatternTenkey(sc, 2, 0, 3);
			sc.RoomObject(0, "WashStandDoor");
			var letter = sc.ItemZoomPoint(0, "BG_Leter");
			Pickup(letter.transform, "ItemLeter", 0, "itemLeter");
			letter.gameObject.SetActive(false);
			Set(sc.Manager, "bgLetter", letter);
		});
		s.PlayOpeningTalk(true);
		s.Tap(Find("KitchenDrawer"));
		s.Tap(Find("BG_BathPowder"));
		EngineHost.RunSeconds(1f);
		s.Tap(Find("ItemBathPowder"));
		Assert.False(Find("BG_BathPowder").activeSelf);
		s.Tap(Find("ItemSeal"));
		Assert.Equal(new[] { "st17itemBathPawder", "st17itemSeal" }, s.Items.ItemName.Take(2));
		s.Press(s.ItemBoxes[0]);
		s.Press(s.ItemBoxes[0]);
		s.Press(s.ItemBoxes[1]);
		s.Tap(Find("SetSeal"));
		Assert.True(Find("SetSeal").renderer.enabled);
		Assert.Equal("", s.Items.ItemName[1]);
		CloseZooms(s);
		s.Tap(Find("BG_Dac"));
		s.Tap(Find("UpDac"));
		Assert.True(!dac[0].gameObject.activeSelf && dac[1].gameObject.activeSelf);
		CloseZooms(s);
		s.Tap(Find("WashStandDoor"));
		Assert.False(Find("BG_Leter").activeSelf);
		SolveTenkey(s, new[] { 0, 0, 0 }, new[] { 2, 0, 3 }, PressPattern);
		CloseZooms(s);
		s.Tap(Find("WashStandDoor"));
		s.Tap(Find("ItemLeter"));
		AssertCleared(s);
	}

	[Fact]
	public void Stage18_UmbrellaMemoCodeItemBoxLetter()
	{
		SpriteRenderer[] umbrella = null;
		var s = StageScene.Start(18, sc =>
		{
			sc.RoomObject(0, "Umbrella");
			umbrella = new[] { Make<SpriteRenderer>("Umbrella0", null), Make<SpriteRenderer>("Umbrella1", null) };
			Set(sc.Manager, "umbrella", umbrella);
			var memo = Pickup(sc.Rooms[0], "ItemHintMemo", 1, "st18itemMemo").AddComponent<SpriteRenderer>();
			memo.gameObject.SetActive(false);
			var fall = Make<SpriteRenderer>("HintMemoFall", null);
			fall.gameObject.AddComponent<Animation>();
			Set(sc.Manager, "hintMemo", new[] { memo, fall });
			sc.ZoomPoint(0, "BG_ItemBox");
			Pickup(sc.ItemBoxOpen.transform, "ItemLeter", 0, "itemLeter");
			Tenkey(sc, 4, 2, 9);
		});
		s.PlayOpeningTalk(true);
		Assert.False(Find("ItemHintMemo").activeSelf);
		s.Tap(Find("Umbrella"));
		Assert.All(umbrella, u => Assert.Equal("openUmbrella", u.sprite.name));
		Assert.True(Find("HintMemoFall").animation.isPlaying);
		s.Tap(Find("ItemHintMemo"));
		Assert.Equal("st18itemMemo", s.Items.ItemName[0]);
		SolveTenkey(s, new[] { 4, 2, 8 }, new[] { 4, 2, 9 });
		CloseZooms(s);
		s.Tap(Find("BG_ItemBox"));
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf);
		s.Tap(Find("ItemLeter"));
		AssertCleared(s);
	}

	[Fact]
	public void Stage19_HintMemoInTalkWordToShihoClosingTalkClears()
	{
		var s = StageScene.Start(19, sc =>
		{
			sc.Item(0, 1, "st19HintMemo");
			sc.ItemUp("st19HintMemo");
			sc.RoomObject(0, "Character_Shiho");
			var ok = sc.UI.InputOkBtn.gameObject;
			GameObject input = Get<GameObject>(sc.UI, "uiInput");
			ok.transform.SetParent(input.transform, false);
			input.SetActive(false);
			ok.AddComponent<BoxCollider>();
			ok.AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(sc.UI, "AnswerCheckWord"));
			Set(sc.Manager, "textAnswer", new List<string> { "イルカ" });
		});
		s.PlayOpeningTalk(true);
		Assert.Equal("st19HintMemo", s.Items.ItemName[0]);
		var ok = s.UI.InputOkBtn.GetComponent<UIEventTrigger>();
		Assert.False(ok.Click());
		s.Tap(Find("Character_Shiho"));
		s.UI.PlayerInput.value = "ネコ";
		s.Press(ok);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal("違うみたいだ...。", s.WordsText.text);
		EngineHost.RunSeconds(0.5f);
		s.UI.PlayerInput.value = "イルカ";
		s.Press(ok);
		Assert.Equal("", PlayerPrefs.GetString("ClearStage19", ""));
		EngineHost.RunSeconds(0.6f);
		Assert.True(s.Talking);
		s.FinishTalk();
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage19", ""));
		Assert.True(s.Joint.activeSelf);
		AssertNoErrors();
	}

	// loved: love choices saved before (keys 0..loved-1); second: the second choice pressed (-1: none is offered).
	[Theory]
	[InlineData(19, true, 0, "TrueEnd", "TrueEnd")]
	[InlineData(19, true, 1, "BadEnd", "BadEnd")]
	[InlineData(0, true, -1, "BadEnd", null)]
	[InlineData(20, false, -1, "BadEnd", "BadEnd")]
	public void Stage20_FirstChoiceThenTrueOrBadEnd(int loved, bool firstHeart, int second, string end, string music)
	{
		for (int i = 0; i < loved; i++) PlayerPrefs.SetString("loveryChoose_" + i, "true");
		Animation gnaw = null;
		var s = StageScene.Start(20, sc =>
		{
			Set(sc.Manager, "flushFutureAnime", Anim("FlushFutureAnime", 60f).gameObject);
			gnaw = Anim("GnawEffect", 1f);
			Set(sc.Effect, "gnawEffect", gnaw.gameObject);
		});
		s.AdvanceToChoice();
		s.Choose(firstHeart);
		Assert.Equal(firstHeart || loved == 20 ? "true" : "", PlayerPrefs.GetString("loveryChoose_19", ""));
		if (second >= 0)
		{
			s.AdvanceToChoice();
			Assert.Equal("st20-2 選択肢" + second, s.ChooseButtons[second].GetComponentInChildren<UILabel>().text);
			s.Press(s.ChooseButtons[second]);
			EngineHost.RunSeconds(1.6f);
		}
		TalkUntilLoad(s);
		Assert.Equal(end, EngineHost.LastLoadRequest);
		if (music != null) Assert.Equal(music, AudioController.CurrentMusic);
		Assert.Equal(end == "BadEnd", gnaw.lastPlayed != null);
		Assert.Equal(end == "TrueEnd", s.FadeAnime.alpha == 1f && s.FadeAnime.color.r == 1f);
		AssertNoErrors();
	}
}
