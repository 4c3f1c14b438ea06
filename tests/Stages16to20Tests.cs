// Stages 16–20 played as a player would: opening talk, puzzle chain, letter and saved clear; stage 20's two ends.
using System.Collections.Generic;
using System.Linq;
using EscapeGameData;
using UnityEngine;
using Xunit;
using static Keypads;

public class Stages16to20Tests : GameTest
{
	static Animation Anim(string name, float length)
	{
		var a = new GameObject(name).AddComponent<Animation>();
		// Only the length is set; Stage20 gives the flush 60 s and the gnaw effect 1 s.
		a.length = length;
		return a;
	}

	// Taps on at a reading pace (not while a defence collider blocks the screen) until the game loads a scene.
	static void TalkUntilLoad(StageScene s)
	{
		// Fails after 2000 rounds of 0.5 s, or when a choice is waiting, and reports the manager's
		// serifCount.
		for (int n = 0; EngineHost.LastLoadRequest == null; n++)
		{
			Assert.True(n < 2000 && !s.Choosing, "no scene load, line " + Get<int>(s.Manager, "serifCount"));
			// While either defence object is active with its collider on, time still runs but no
			// tap is made.
			bool blocked = s.Defence.gameObject.activeSelf && s.Defence.collider.enabled || s.UIDefence.gameObject.activeSelf && s.UIDefence.collider.enabled;
			if (!blocked) s.Advance();
			EngineHost.RunSeconds(0.5f);
		}
	}

	// A number tenkey with an OK button in zoom view "UpTenkey", reached from "BG_Tenkey" (the stage's bgTenkey) in room 0.
	static NumberTenkey Tenkey(StageScene sc, params int[] answer)
	{
		var t = ZoomTenkey<NumberTenkey>(sc, 0, 9, true, answer);
		// Digit sprites for this pad use the base name "数字_".
		Set(t, "数字の基本画像名", "数字_");
		return t;
	}

	static GameObject Find(string name) { return EngineHost.FindAny(name); }

	static void CloseZooms(StageScene s)
	{
		// Item views are closed before zooms, each with at most five presses.
		for (int n = 0; EscapeGame.isItemZoomUp && n < 5; n++) s.Press(s.ItemClose);
		for (int n = 0; EscapeGame.isZoomUp && n < 5; n++) s.Press(s.ZoomClose);
	}

	// Back out of the zooms: the item box opens and its letter clears the stage.
	static void OpenBoxTakeLetter(StageScene s)
	{
		CloseZooms(s);
		// The box must open by now; its letter "ItemLeter" is then tapped.
		Assert.True(OpenItemBox(s));
		s.Tap(Find("ItemLeter"));
		Cleared(s);
	}

	[Fact]
	public void Stage16_SlippersCodeItemBoxLetter()
	{
		NumberTenkey t = null;
		var s = StageScene.Start(16, sc =>
		{
			Pickup(sc.Rooms[0], "ItemSlipperLeft", 1, "st16itemSlipperLeft");
			Pickup(sc.Rooms[0], "ItemSlipperRight", 2, "st16itemSlipperRight");
			Pickup(sc.Rooms[0], "Slipper", 3, "st16itemSlipper");
			// The joined slipper (item 3) has its own item view.
			sc.ItemUp("st16itemSlipper");
			sc.ZoomPoint(0, "BG_ItemBox");
			Letter(sc.ItemBoxOpen.transform);
			t = Tenkey(sc, 1, 6);
		});
		s.PlayOpeningTalk(true);
		s.Tap(Find("ItemSlipperLeft"));
		s.Tap(Find("ItemSlipperRight"));
		Assert.Equal(new[] { "st16itemSlipperLeft", "st16itemSlipperRight" }, s.Items.ItemName.Take(2));
		// Selects the right slipper and taps the left one with it, which leaves only the joined
		// slipper.
		s.Press(s.ItemBoxes[1]);
		s.Tap(Find("ItemSlipperLeft"));
		Assert.Equal(new[] { "st16itemSlipper", "", "", "" }, s.Items.ItemName);
		Assert.True(StageScene.IsUp(Find("Item_st16itemSlipper")));
		CloseZooms(s);
		// The box stays shut before the code; the zooms are closed again before the pad is tapped.
		Assert.False(OpenItemBox(s));
		CloseZooms(s);
		s.Tap(Find("BG_Tenkey"));
		// A wrong two-digit code 0,0 first, then the answer 1,6.
		WrongThenRight(s, () => Enter(t, 0, 0), () => Enter(t, 1, 6));
		OpenBoxTakeLetter(s);
	}

	[Fact]
	public void Stage17_BathPowderSealPatternWashStandLetter()
	{
		SpriteRenderer[] dac = null;
		PatternTenkey pattern = null;
		var s = StageScene.Start(17, sc =>
		{
			sc.RoomObject(0, "KitchenDrawer");
			var bath = sc.ZoomPoint(0, "BG_BathPowder");
			// The bath powder's zoom point is hidden until the drawer is opened.
			bath.gameObject.SetActive(false);
			Set(sc.Manager, "bgBathPowder", bath);
			Pickup(sc.ZoomUp("UpBathPowder").transform, "ItemBathPowder", 1, "st17itemBathPawder");
			Pickup(sc.Rooms[0], "ItemSeal", 2, "st17itemSeal");
			var seal = Make<SpriteRenderer>("SetSeal", sc.ItemUp("st17itemBathPawder").transform);
			seal.gameObject.AddComponent<BoxCollider>();
			// The seal spot in the bath powder's item view starts hidden but tappable.
			seal.enabled = false;
			sc.ZoomPoint(0, "BG_Dac");
			// The Dac zoom view itself carries a collider, so tapping the view is the action.
			sc.ZoomUp("UpDac").AddComponent<BoxCollider>();
			dac = new[] { Make<SpriteRenderer>("Dac0", null), Make<SpriteRenderer>("Dac1", null) };
			Set(sc.Manager, "dac", dac);
			pattern = ZoomPatternPad(sc, 2, 0, 3);
			sc.RoomObject(0, "WashStandDoor");
			// The letter's zoom point "BG_Leter" in room 0 starts hidden.
			var letter = sc.ItemZoomPoint(0, "BG_Leter");
			Letter(letter.transform);
			letter.gameObject.SetActive(false);
			Set(sc.Manager, "bgLetter", letter);
		});
		s.PlayOpeningTalk(true);
		s.Tap(Find("KitchenDrawer"));
		s.Tap(Find("BG_BathPowder"));
		// One second passes after zooming, before the powder is picked up.
		EngineHost.RunSeconds(1f);
		s.Tap(Find("ItemBathPowder"));
		Assert.False(Find("BG_BathPowder").activeSelf);
		s.Tap(Find("ItemSeal"));
		Assert.Equal(new[] { "st17itemBathPawder", "st17itemSeal" }, s.Items.ItemName.Take(2));
		s.Press(s.ItemBoxes[0]);
		// Two presses on slot 0 open the powder's item view; the press on slot 1 then selects the
		// seal.
		s.Press(s.ItemBoxes[0]);
		s.Press(s.ItemBoxes[1]);
		s.Tap(Find("SetSeal"));
		Assert.True(Find("SetSeal").renderer.enabled);
		// Setting the seal shows it and empties the seal's slot.
		Assert.Equal("", s.Items.ItemName[1]);
		CloseZooms(s);
		s.Tap(Find("BG_Dac"));
		s.Tap(Find("UpDac"));
		// Tapping the Dac view hides Dac0 and shows Dac1.
		Assert.True(!dac[0].gameObject.activeSelf && dac[1].gameObject.activeSelf);
		CloseZooms(s);
		s.Tap(Find("WashStandDoor"));
		// The washstand door does not reveal the letter before the pattern is solved.
		Assert.False(Find("BG_Leter").activeSelf);
		s.Tap(Find("BG_PatternTenkey"));
		WrongThenRight(s, () => Push(pattern, 0, 0, 0), () => Push(pattern, 2, 0, 3));
		CloseZooms(s);
		s.Tap(Find("WashStandDoor"));
		s.Tap(Find("ItemLeter"));
		Cleared(s);
	}

	[Fact]
	public void Stage18_UmbrellaMemoCodeItemBoxLetter()
	{
		SpriteRenderer[] umbrella = null;
		NumberTenkey t = null;
		var s = StageScene.Start(18, sc =>
		{
			sc.RoomObject(0, "Umbrella");
			umbrella = new[] { Make<SpriteRenderer>("Umbrella0", null), Make<SpriteRenderer>("Umbrella1", null) };
			Set(sc.Manager, "umbrella", umbrella);
			var memo = Pickup(sc.Rooms[0], "ItemHintMemo", 1, "st18itemMemo").AddComponent<SpriteRenderer>();
			// The hint memo pickup (item 1) starts hidden; HintMemoFall carries its falling
			// animation.
			memo.gameObject.SetActive(false);
			var fall = Make<SpriteRenderer>("HintMemoFall", null);
			fall.gameObject.AddComponent<Animation>();
			Set(sc.Manager, "hintMemo", new[] { memo, fall });
			sc.ZoomPoint(0, "BG_ItemBox");
			Letter(sc.ItemBoxOpen.transform);
			t = Tenkey(sc, 4, 2, 9);
		});
		s.PlayOpeningTalk(true);
		Assert.False(Find("ItemHintMemo").activeSelf);
		s.Tap(Find("Umbrella"));
		// Opening the umbrella gives both umbrella sprites "openUmbrella" and starts the memo's
		// fall.
		Assert.All(umbrella, u => Assert.Equal("openUmbrella", u.sprite.name));
		Assert.True(Find("HintMemoFall").animation.isPlaying);
		s.Tap(Find("ItemHintMemo"));
		Assert.Equal("st18itemMemo", s.Items.ItemName[0]);
		s.Tap(Find("BG_Tenkey"));
		// Answer 4,2,9; the wrong entry changes only its last digit.
		WrongThenRight(s, () => Enter(t, 4, 2, 8), () => Enter(t, 4, 2, 9));
		OpenBoxTakeLetter(s);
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
			// The OK button is placed under the hidden uiInput panel, and its click calls the UI's
			// AnswerCheckWord.
			ok.transform.SetParent(input.transform, false);
			input.SetActive(false);
			ok.AddComponent<BoxCollider>();
			ok.AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(sc.UI, "AnswerCheckWord"));
			// The only accepted word is "イルカ".
			Set(sc.Manager, "textAnswer", new List<string> { "イルカ" });
		});
		s.PlayOpeningTalk(true);
		Assert.Equal("st19HintMemo", s.Items.ItemName[0]);
		var ok = s.UI.InputOkBtn.GetComponent<UIEventTrigger>();
		// Before Shiho is tapped, a click on OK is not taken.
		Assert.False(ok.Click());
		s.Tap(Find("Character_Shiho"));
		s.UI.PlayerInput.value = "ネコ";
		s.Press(ok);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal("違うみたいだ...。", s.WordsText.text);
		// Waits for the failure line to pass before the second try.
		EngineHost.RunSeconds(0.5f);
		s.UI.PlayerInput.value = "イルカ";
		s.Press(ok);
		// The right word alone does not save the clear; it is saved only after the closing talk.
		Assert.Equal("", PlayerPrefs.GetString("ClearStage19", ""));
		EngineHost.RunSeconds(0.6f);
		Assert.True(s.Talking);
		s.FinishTalk();
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage19", ""));
		// After the talk the stage is saved as "Clear" and the joint object is shown.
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
		// Marks the earlier stages' love choices as saved; with loved 20 this already sets key 19.
		for (int i = 0; i < loved; i++) PlayerPrefs.SetString("loveryChoose_" + i, "true");
		Animation gnaw = null;
		var s = StageScene.Start(20, sc =>
		{
			// The flush and gnaw animations are given to the manager and the effect object.
			Set(sc.Manager, "flushFutureAnime", Anim("FlushFutureAnime", 60f).gameObject);
			gnaw = Anim("GnawEffect", 1f);
			Set(sc.Effect, "gnawEffect", gnaw.gameObject);
		});
		s.AdvanceToChoice();
		s.Choose(firstHeart);
		// Key 19 is "true" after a heart choice, or when loved is 20 and the loop already wrote
		// it.
		Assert.Equal(firstHeart || loved == 20 ? "true" : "", PlayerPrefs.GetString("loveryChoose_19", ""));
		if (second >= 0)
		{
			s.AdvanceToChoice();
			Assert.Equal("st20-2 選択肢" + second, s.ChooseButtons[second].GetComponentInChildren<UILabel>().text);
			s.Press(s.ChooseButtons[second]);
			EngineHost.RunSeconds(3f);
			// The line after the second choice starts with "st20-2 True" for choice 0 and "st20-2
			// Bad" otherwise.
			Assert.StartsWith(second == 0 ? "st20-2 True" : "st20-2 Bad", s.WordsText.text);
		}
		TalkUntilLoad(s);
		Assert.Equal(end, EngineHost.LastLoadRequest);
		if (music != null) Assert.Equal(music, AudioController.CurrentMusic);
		// Only the bad end plays the gnaw effect, and only the true end leaves the fade fully
		// opaque with red at 1.
		Assert.Equal(end == "BadEnd", gnaw.lastPlayed != null);
		Assert.Equal(end == "TrueEnd", s.FadeAnime.alpha == 1f && s.FadeAnime.color.r == 1f);
		AssertNoErrors();
	}
}
