// Stages 6-10: each stage played from the opening talk through its puzzle chain to the letter and the saved clear.
using System.Linq;
using UnityEngine;
using Xunit;
using static Keypads;

public class Stages06to10Tests : GameTest
{
	/// <summary>
	/// The scene under test; each test assigns it inside the setup callback as well, because Letter
	/// and Keypad read it there before StageScene.Start returns.
	/// </summary>
	StageScene s;
	/// <summary>
	/// Set by Keypad and handed to Enter when a test types on the pad.
	/// </summary>
	Tenkey pad;
	/// <summary>
	/// Set by Letter and handed to Keypads.TakeLetter, so Letter must run during setup before
	/// TakeLetter is called.
	/// </summary>
	GameObject letter;

	// The letter: zoom point "BG_itemLeter" (the stage's bgLetter, hidden: off until the puzzle opens it) → view
	// "Item_itemLeter" holding the letter.
	ItemZoomPoint Letter(Transform parent, bool hidden = true)
	{
		// The letter object lives under the item view "Item_itemLeter", and the field keeps it for
		// TakeLetter.
		letter = Keypads.Letter(s.ItemUp("itemLeter").transform);
		var bg = Make<ItemZoomPoint>("BG_itemLeter", parent);
		// The manager's bgLetter field is pointed at this zoom point, the one the tests later
		// expect to appear.
		Set(s.Manager, "bgLetter", bg);
		bg.gameObject.SetActive(!hidden);
		return bg;
	}

	// A keypad T in zoom view "UpTenkey", reached from zoom point "BG_Tenkey" in room (the stage's bgTenkey).
	ZoomPoint Keypad<T>(int room, bool ok, params int[] answer) where T : Tenkey
	{
		// The pad is kept in the field for Enter; the returned zoom point is the manager's
		// bgTenkey, which the tests tap to reach the pad.
		pad = ZoomTenkey<T>(s, room, 9, ok, answer);
		return Get<ZoomPoint>(s.Manager, "bgTenkey");
	}

	/// <summary>
	/// Lets 0.6 s of game time pass so the line is on screen, then compares the whole label text
	/// exactly.
	/// </summary>
	void Says(string text) { EngineHost.RunSeconds(0.6f); Assert.Equal(text, s.WordsText.text); }

	// Selects the item slot holding name.
	void Use(string name) { s.Press(s.ItemBoxes[System.Array.IndexOf(s.Items.ItemName, name)]); }

	/// <summary>
	/// Adds a SpriteRenderer and sets whether it starts visible; the tests use it for parts that
	/// are shown or hidden as the puzzle moves on.
	/// </summary>
	static SpriteRenderer Sprite(GameObject g, bool shown) { var r = g.AddComponent<SpriteRenderer>(); r.enabled = shown; return r; }

	// Leaves the zoom for the item box (its line shown if given) and taps its lid.
	void TapTheBoxLid(string says = null)
	{
		// The zoom is closed first so the room's BG_ItemBox can be tapped.
		s.Press(s.ZoomClose);
		s.Tap(EngineHost.FindAny("BG_ItemBox"));
		if (says != null) Says(says);
		// The lid is tapped whether or not the box can open; callers then check ItemBoxClose or
		// ItemBoxOpen to see which happened.
		s.Tap(s.ItemBoxClose);
	}

	void TakeLetter(ItemZoomPoint bg)
	{
		Keypads.TakeLetter(s, bg.gameObject, letter);
		// Cleared then checks that the stage's clear was saved.
		Cleared(s);
	}

	[Fact]
	public void Stage6_MarkPaperKeypadOpensTheBoxWithTheLetter()
	{
		// Locals start null because they are filled inside the setup callback.
		ZoomPoint tenkey = null;
		ItemZoomPoint bg = null;
		s = StageScene.Start(6, x =>
		{
			s = x;
			x.RoomObject(0, "ItemMemo");
			x.Item(0, 1, "st6itemMarkPaper");
			// A MarkTenkey with an OK button, answer 2,0,5, in room 0.
			tenkey = Keypad<MarkTenkey>(0, true, 2, 0, 5);
			x.ZoomPoint(1, "BG_ItemBox");
			// The letter point sits under the item box's zoom view and stays hidden until the box
			// opens.
			bg = Letter(x.UpItemBox.transform);
		});
		s.PlayOpeningTalk(true);
		s.Tap(EngineHost.FindAny("ItemMemo"));
		// The mark paper, registered as item 1 of room 0, lands in the first owned slot.
		Assert.Equal("st6itemMarkPaper", s.OwnItems[0].spriteName);
		s.Tap(tenkey.gameObject);
		Says("共通 短文22");
		// Before the code is solved, tapping the lid leaves the box closed.
		TapTheBoxLid();
		Assert.True(s.ItemBoxClose.activeSelf);
		s.Press(s.ZoomClose);
		s.Tap(tenkey.gameObject);
		// The wrong entry 2,0,4 differs from the answer only in its last digit.
		WrongThenRight(s, () => Enter(pad, 2, 0, 4), () => Enter(pad, 2, 0, 5));
		// Once solved, the pad's zoom point can no longer be tapped.
		Assert.False(tenkey.collider.enabled);
		TapTheBoxLid("共通 短文21");
		// After solving, the box is open, the letter point is shown and the pad's zoom point is
		// hidden.
		Assert.True(s.ItemBoxOpen.activeSelf && bg.gameObject.activeSelf && !tenkey.gameObject.activeSelf);
		TakeLetter(bg);
	}

	[Fact]
	public void Stage7_PostCardHintKeypadOpensTheHouseAndTheBox()
	{
		ZoomPoint tenkey = null, houseView = null, stand = null;
		ItemZoomPoint bg = null;
		SpriteRenderer card = null;
		SpriteRenderer[] house = null;
		s = StageScene.Start(7, x =>
		{
			s = x;
			x.RoomObject(0, "ItemPostCard");
			x.Item(0, 1, "st7itemPostCard");
			stand = x.ZoomPoint(1, "BG_PictureStand");
			// The picture stand's SetPostCard sprite starts hidden and is tappable through its
			// collider.
			card = Sprite(Make<BoxCollider>("SetPostCard", x.ZoomUp("UpPictureStand").transform).gameObject, false);
			tenkey = Keypad<NumberTenkey>(2, true, 1, 2, 2, 5);
			houseView = x.ZoomPoint(3, "BG_House");
			var up = x.ZoomUp("UpHouse").transform;
			// House parts in the order closed, open; both renderers start enabled.
			house = new[] { Sprite(Make<BoxCollider>("CloseHouse", up).gameObject, true), Sprite(Make<BoxCollider>("OpenHouse", up).gameObject, true) };
			// The closed house can't be tapped yet and the open house is inactive, so only the
			// solved pad can make the house respond.
			house[0].collider.enabled = false;
			house[1].gameObject.SetActive(false);
			x.ZoomPoint(3, "BG_ItemBox");
			bg = Letter(x.UpItemBox.transform);
			Set(x.Manager, "house", house);
		});
		s.PlayOpeningTalk(true);
		s.Tap(EngineHost.FindAny("ItemPostCard"));
		s.Tap(stand.gameObject);
		// Zooming on the stand before the card is placed shows "st7 短文1".
		Says("st7 短文1");
		Use("st7itemPostCard");
		s.Tap(card.gameObject);
		// Placing the card shows it on the stand and uses it up, leaving every item slot empty.
		Assert.True(card.enabled && s.Items.ItemName.All(n => n == ""));
		Says("st7 短文3");
		s.Press(s.ZoomClose);
		s.Tap(tenkey.gameObject);
		Says("共通 短文23");
		// The answer is 1,2,2,5; the wrong entry changes only its last digit.
		WrongThenRight(s, () => Enter(pad, 1, 2, 2, 4), () => Enter(pad, 1, 2, 2, 5));
		s.Press(s.ZoomClose);
		s.Tap(houseView.gameObject);
		Says("st7 短文4");
		s.Tap(house[0].gameObject);
		// Tapping the closed house after the code swaps it for the open one.
		Assert.True(house[1].gameObject.activeSelf && !house[0].gameObject.activeSelf);
		Says("st7 短文5");
		TapTheBoxLid();
		Assert.True(s.ItemBoxOpen.activeSelf && bg.gameObject.activeSelf);
		TakeLetter(bg);
	}

	[Fact]
	public void Stage8_ThreeButtonsSetInTheRightOrderOpenTheBox()
	{
		ZoomPoint baseView = null;
		ItemZoomPoint bg = null;
		// set holds the three button sprites on the base (hidden at first); took holds the three
		// room pickups.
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
				// Pickup i is registered as item i+1 with the sprite name "st8itemBottun" + i.
				x.Item(0, i + 1, "st8itemBottun" + i);
				set[i] = Sprite(Make<BoxCollider>("SetButton" + i, up).gameObject, false);
			}
			x.ZoomPoint(2, "BG_ItemBox");
			bg = Letter(x.UpItemBox.transform);
			// The button base is stored as bgTenkey, the same field the keypad stages use for
			// their puzzle's zoom point.
			Set(x.Manager, "bgTenkey", baseView);
			Set(x.Manager, "bgButton", took);
			Set(x.Manager, "setButton", set);
			// The correct order for the three spots on the base: item 2, then item 0, then item 1.
			Set(x.Manager, "answer", new[] { "st8itemBottun2", "st8itemBottun0", "st8itemBottun1" });
		});
		s.PlayOpeningTalk(true);
		for (int i = 0; i < 3; i++) s.Tap(took[i].gameObject);
		// Picking up in order 0,1,2 fills slots 0 to 2 and leaves the fourth empty.
		Assert.Equal(new[] { "st8itemBottun0", "st8itemBottun1", "st8itemBottun2", "" }, s.Items.ItemName);
		Assert.True(took.All(b => !b.gameObject.activeSelf));
		s.Tap(baseView.gameObject);
		Says("共通 短文24");
		// Places item i on spot i, an order that doesn't match the answer.
		for (int i = 0; i < 3; i++) { Use("st8itemBottun" + i); s.Tap(set[i].gameObject); }
		// While the full set is judged, every button is shown and its collider is off.
		Assert.True(set.All(b => b.enabled && !b.collider.enabled));
		Says("違うみたいだ...。");
		EngineHost.RunSeconds(0.6f);
		// 0.6 s after the failure line every spot is hidden and tappable again.
		Assert.True(set.All(b => !b.enabled && b.collider.enabled));
		// All three buttons come back into the item slots after the wrong try.
		Assert.Equal(3, s.Items.ItemName.Count(n => n.StartsWith("st8itemBottun")));
		// The spot for item i is its position in {2,0,1}: item 2 goes to spot 0, item 0 to spot 1,
		// item 1 to spot 2.
		foreach (int i in new[] { 2, 0, 1 }) { Use("st8itemBottun" + i); s.Tap(set[System.Array.IndexOf(new[] { 2, 0, 1 }, i)].gameObject); }
		Says("共通 短文18");
		// After the right order the base's zoom point is switched off.
		Assert.False(baseView.collider.enabled);
		TapTheBoxLid("共通 短文21");
		Assert.True(s.ItemBoxOpen.activeSelf && bg.gameObject.activeSelf);
		TakeLetter(bg);
	}

	[Fact]
	public void Stage9_CorkMemoAndPatternOpenTheWashStand()
	{
		ZoomPoint bottle = null, pattern = null;
		ItemZoomPoint memo = null, bg = null;
		GameObject cork = null, door = null;
		var push = new SpriteRenderer[4];
		var lit = new SpriteRenderer[4];
		var bottles = new SpriteRenderer[2];
		s = StageScene.Start(9, x =>
		{
			s = x;
			bottle = x.ZoomPoint(0, "BG_Bottle");
			var up = x.ZoomUp("UpBottle").transform;
			cork = Make<BoxCollider>("Cork", up).gameObject;
			// The bottle with the memo is shown and the empty bottle hidden until the memo is
			// taken.
			bottles[0] = Sprite(Make<Transform>("BottleWithMemo", up).gameObject, true);
			bottles[1] = Sprite(Make<Transform>("EmptyBottle", up).gameObject, false);
			memo = Make<ItemZoomPoint>("BG_st9itemMemo", up);
			// The memo's zoom point can't be tapped until the cork is gone.
			memo.collider.enabled = false;
			var view = x.ItemUp("st9itemMemo").transform;
			Make<BoxCollider>("ItemMemo", view);
			// The item view's child "Item1" carries the sprite name that the pickup turns into the
			// owned item.
			Make<SpriteRenderer>("Item1", view).sprite = new Sprite { name = "st9itemMemo" };
			pattern = x.ZoomPoint(1, "BG_PatternTenkey");
			var pad = x.ZoomUp("UpPatternTenkey").transform;
			// Four buttons with a hidden effect sprite each.
			for (int i = 0; i < 4; i++) { push[i] = Sprite(Make<BoxCollider>("PushBtn" + i, pad).gameObject, true); lit[i] = Sprite(Make<Transform>("Effet" + i, pad).gameObject, false); }
			door = x.RoomObject(2, "WashStandDoor");
			Sprite(door, false);
			// The washstand door starts hidden and untappable.
			door.collider.enabled = false;
			bg = Letter(x.Rooms[2]);
			Set(x.Manager, "bgTenkey", pattern);
			Set(x.Manager, "bgMemo", memo);
			Set(x.Manager, "pushBtn", push);
			Set(x.Manager, "effetBtn", lit);
			Set(x.Manager, "bgBottle", bottles);
			Set(x.Manager, "washStandDoor", door.GetComponent<SpriteRenderer>());
			// The correct button order is 3,1,0,2.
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
		// Taking the memo swaps the bottle sprites.
		Assert.True(!bottles[0].enabled && bottles[1].enabled);
		s.Press(s.ZoomClose);
		s.Tap(pattern.gameObject);
		Says("共通 短文25");
		// Presses the last two buttons of the answer in swapped order.
		foreach (int i in new[] { 3, 1, 2, 0 }) s.Tap(push[i].gameObject);
		Says("違うみたいだ...。");
		EngineHost.RunSeconds(1f);
		// One second after the failure line the pad's prompt is back.
		Assert.Equal("共通 短文25", s.WordsText.text);
		s.Tap(door);
		// The door stays hidden while the pattern is unsolved.
		Assert.False(door.GetComponent<SpriteRenderer>().enabled);
		EngineHost.RunSeconds(0.6f);
		foreach (int i in new[] { 3, 1, 0, 2 }) s.Tap(push[i].gameObject);
		Says("共通 短文18");
		Assert.True(lit.All(b => !b.enabled));
		// When solved, all effects are off and no button or the pad's zoom point can be tapped.
		Assert.True(push.All(b => !b.collider.enabled) && !pattern.collider.enabled);
		s.Press(s.ZoomClose);
		s.Tap(door);
		// After solving, the door is shown and the letter point is active.
		Assert.True(door.GetComponent<SpriteRenderer>().enabled && bg.gameObject.activeSelf);
		TakeLetter(bg);
	}

	[Fact]
	public void Stage10_PanelKeypadOpensTheBoxHoldingTheLetter()
	{
		ZoomPoint tenkey = null;
		ItemZoomPoint bg = null;
		s = StageScene.Start(10, x =>
		{
			s = x;
			// A PanelTenkey with no OK button and answer 3,1,4.
			tenkey = Keypad<PanelTenkey>(0, false, 3, 1, 4);
			// Ten panel sprites, panel0 to panel9, one for each digit.
			Set(pad, "panelSprite", Enumerable.Range(0, 10).Select(i => new Sprite { name = "panel" + i }).ToList());
			x.ZoomPoint(1, "BG_ItemBox");
			// The letter sits in the open box and is not hidden, so it appears as soon as the box
			// opens.
			bg = Letter(x.ItemBoxOpen.transform, false);
		});
		s.PlayOpeningTalk(true);
		s.Tap(tenkey.gameObject);
		Says("共通 短文23");
		Enter(pad, 3, 1, 3);
		// Panel2 shows the sprite of its digit: the third digit 3 gives "panel3".
		Assert.Equal("panel3", EngineHost.FindAny("Panel2").GetComponent<SpriteRenderer>().sprite.name);
		TapTheBoxLid();
		Assert.False(s.ItemBoxOpen.activeSelf);
		s.Press(s.ZoomClose);
		s.Tap(tenkey.gameObject);
		Enter(pad, 3, 1, 4);
		// With no OK button, the third right digit alone gives the success line.
		Says("共通 短文18");
		Assert.False(tenkey.collider.enabled);
		TapTheBoxLid("共通 短文21");
		Assert.True(s.ItemBoxOpen.activeSelf && !s.ItemBoxClose.activeSelf);
		TakeLetter(bg);
	}
}
