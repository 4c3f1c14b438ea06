// Stages 11–15 played as a player would: opening talk, puzzle chain, letter and saved clear.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Keypads;

public class Stages11to15Tests : GameTest
{
	static SpriteRenderer Rend(string name, Transform parent, bool collider = false)
	{
		var r = Make<SpriteRenderer>(name, parent);
		if (collider) r.gameObject.AddComponent<BoxCollider>();
		return r;
	}

	// Zooms on the pad, a wrong then the right entry: its zoom point goes off; back out of the zoom.
	static void Solve(StageScene s, Action wrong, Action right)
	{
		// The pad's zoom point is read from the manager's bgTenkey, so the stage setup must have
		// stored it there.
		var bgTenkey = Get<ZoomPoint>(s.Manager, "bgTenkey");
		s.Tap(bgTenkey.gameObject);
		WrongThenRight(s, wrong, right);
		Assert.False(bgTenkey.collider.enabled);
		// The zoom is closed only after its line has finished showing.
		Close(s, s.ZoomClose);
	}

	// Selects the slot holding item (one press), or opens its item view too (two presses).
	static void Select(StageScene s, string item, int presses = 1)
	{
		int slot = Array.IndexOf(s.Items.ItemName, item);
		// Fails with the item's name instead of pressing slot -1.
		Assert.True(slot >= 0, item + " not held");
		for (int i = 0; i < presses; i++) s.Press(s.ItemBoxes[slot]);
	}

	// Waits for the line to be shown in full (a press would only complete it), then presses the close button.
	static void Close(StageScene s, UIEventTrigger b)
	{
		EngineHost.RunSeconds(0.5f);
		s.Press(b);
	}

	static void Cleared(StageScene s)
	{
		Keypads.Cleared(s);
		// Also checks the love choice saved for this stage under key Stage-1, e.g. stage 11 gives
		// "loveryChoose_10".
		Assert.Equal("true", PlayerPrefs.GetString("loveryChoose_" + (s.Stage - 1), ""));
	}

	// The letter's item view "Item_Letter" (reached by ItemZoomPoint bgLetter, hidden at first) holds "ItemLeter".
	static ItemZoomPoint LetterView(StageScene sc, out GameObject letter)
	{
		var bg = sc.ItemZoomPoint(1, "BG_Letter");
		// The letter object goes under the item view "Item_Letter"; its zoom point is in room 1.
		letter = Letter(sc.ItemUp("Letter").transform);
		Set(sc.Manager, "bgLetter", bg);
		bg.gameObject.SetActive(false);
		return bg;
	}

	// The door the pad opened shows the letter's zoom point; the letter clears the stage.
	static void DoorThenLetter(StageScene s, GameObject door, ItemZoomPoint bgLetter, GameObject letter)
	{
		s.Tap(door);
		// Opening the door must have shown the letter's zoom point before the letter is taken.
		Assert.True(bgLetter.gameObject.activeSelf);
		TakeLetter(s, bgLetter.gameObject, letter);
		Cleared(s);
	}

	[Fact]
	public void Stage11_PanelCodeOpensDrawerBerryThenLetter()
	{
		PanelTenkey t = null; ItemZoomPoint bgLetter = null;
		GameObject letter = null, drawer = null, berry = null, red = null, move = null;
		SpriteRenderer[] nails = null;
		var s = StageScene.Start(11, sc =>
		{
			// A PanelTenkey in room 0 with an OK button and answer 2,1,3.
			t = ZoomTenkey<PanelTenkey>(sc, 0, 3, true, 2, 1, 3);
			// Four panel sprites, enough for the digits 0 to 3 used here.
			Set(t, "panelSprite", Enumerable.Range(0, 4).Select(i => new Sprite { name = "panel" + i }).ToList());
			drawer = sc.RoomObject(2, "KitchenDrawer");
			berry = Rend("RemoveBerry", sc.Rooms[2], true).gameObject;
			Set(sc.Manager, "bgBerry", berry.GetComponent<SpriteRenderer>());
			// The berry can be tapped through its collider but starts inactive.
			berry.SetActive(false);
			bgLetter = LetterView(sc, out letter);
			// The manager's manicure array holds Nail0 and Nail1 in room 3.
			Set(sc.Manager, "manicure", nails = new[] { Rend("Nail0", sc.Rooms[3]), Rend("Nail1", sc.Rooms[3]) });
			move = sc.RoomObject(3, "MoveManicure1");
			red = Pickup(sc.Rooms[3], "ItemManicureRed", 1, "st11itemPolishRed");
		});
		s.PlayOpeningTalk(true);
		s.Tap(move);
		EngineHost.RunSeconds(0.6f);
		Assert.False(move.activeSelf);
		// After the move has run, Nail1 sits at local y 2.3, compared to three decimals.
		Assert.Equal(2.3f, nails[1].transform.localPosition.y, 3);
		s.Tap(red);
		Assert.Equal("st11itemPolishRed", s.Items.ItemName[0]);
		s.Tap(drawer);
		// Before the code is solved the drawer does not show the berry.
		Assert.False(berry.activeSelf);
		Solve(s, () => Enter(t, 2, 1, 2), () => Enter(t, 2, 1, 3));
		// The third panel shows the last digit, 3, as "panel3".
		Assert.Equal("panel3", t.transform.Find("Panel2").GetComponent<SpriteRenderer>().sprite.name);
		s.Tap(drawer);
		Assert.True(berry.activeSelf);
		s.Tap(berry);
		// Tapping the berry removes it; the letter is then taken without any door.
		Assert.False(berry.activeSelf);
		TakeLetter(s, bgLetter.gameObject, letter);
		Cleared(s);
	}

	[Fact]
	public void Stage12_PatternOpensBoxLitLighterOpensBigBoxWithLetter()
	{
		PatternTenkey p = null;
		GameObject boxLighter = null, viewLighter = null, closeBox = null, openBox = null, letter = null;
		var s = StageScene.Start(12, sc =>
		{
			// A pattern pad in room 2 with answer 2,0,3.
			p = ZoomPatternPad(sc, 2, 0, 3);
			sc.ZoomPoint(1, "BG_ItemBox");
			// The lighter (item 1) lies inside the small item box, so it can only be picked up
			// once the box opens.
			boxLighter = Pickup(sc.ItemBoxOpen.transform, "ItemLighter", 1, "st12itemLighter");
			var lit = Rend("ItemLighter", sc.ItemUp("st12itemLighter").transform, true);
			viewLighter = lit.gameObject;
			// The lighter in its item view is tappable; the manager's lighter field refers to it.
			Set(sc.Manager, "lighter", lit);
			sc.ZoomPoint(2, "BG_st12ItemBox");
			var big = sc.ZoomUp("Upst12ItemBox").transform;
			closeBox = Rend("CloseBox", big, true).gameObject;
			var open = Rend("OpenBox", big);
			openBox = open.gameObject;
			letter = Letter(open.transform);
			Set(sc.Manager, "st12ItemBox", new[] { closeBox.GetComponent<SpriteRenderer>(), open });
			// The big box's open sprite, with the letter inside, is inactive until the box opens.
			openBox.SetActive(false);
		});
		s.PlayOpeningTalk(true);
		// The small box stays shut before the pattern is solved.
		Assert.False(OpenItemBox(s));
		Close(s, s.ZoomClose);
		Solve(s, () => Push(p, 2, 3, 0), () => Push(p, 2, 0, 3));
		Assert.True(OpenItemBox(s));
		s.Tap(boxLighter);
		// Two presses on the slot open the lighter's item view, which the next check finds up.
		Select(s, "st12itemLighter", 2);
		Assert.True(StageScene.IsUp(viewLighter.transform.parent.gameObject));
		s.Tap(viewLighter);
		// Tapping the lighter in its view sets its sprite to "onFireLighter".
		Assert.Equal("onFireLighter", viewLighter.GetComponent<SpriteRenderer>().sprite.name);
		Close(s, s.ItemClose);
		Close(s, s.ZoomClose);
		s.Tap(GameObject.Find("BG_st12ItemBox"));
		Select(s, "st12itemLighter");
		s.Tap(closeBox);
		// Using the lit lighter on the closed big box uses it up.
		Assert.DoesNotContain("st12itemLighter", s.Items.ItemName);
		// A second tap on the closed box opens it and shows the letter.
		s.Tap(closeBox);
		Assert.False(closeBox.activeSelf);
		Assert.True(openBox.activeSelf);
		s.Tap(letter);
		Cleared(s);
	}

	[Fact]
	public void Stage13_InkedStampMarksPatternDoorLetter()
	{
		PatternTenkey p = null; ItemZoomPoint bgLetter = null;
		GameObject stamp = null, ink = null, door = null, letter = null;
		SpriteRenderer[] marks = null;
		var s = StageScene.Start(13, sc =>
		{
			// A pattern pad in room 1 with answer 1,3,2,0.
			p = ZoomPatternPad(sc, 1, 3, 2, 0);
			stamp = Pickup(sc.Rooms[1], "StampOff", 2, "st13itemStamp0");
			ink = Pickup(sc.Rooms[2], "Ink", 1, "st13itemInk");
			// The ink pickup carries an "Item3" child named "st13itemStamp1", the inked stamp.
			Make<SpriteRenderer>("Item3", ink.transform).sprite = new Sprite { name = "st13itemStamp1" };
			sc.ItemUp("st13itemStamp1");
			sc.ZoomPoint(3, "BG_Note");
			var note = sc.ZoomUp("UpNote").transform;
			marks = Enumerable.Range(0, 5).Select(i => Rend("SetStamp" + i, note, true)).ToArray();
			// The five stamp spots on the note start hidden but tappable.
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
		// After the stamp is selected and the ink is tapped, the slots hold only the inked stamp.
		Assert.Equal(new[] { "st13itemStamp1", "", "", "" }, s.Items.ItemName);
		Close(s, s.ItemClose);
		s.Tap(GameObject.Find("BG_Note"));
		Select(s, "st13itemStamp1");
		foreach (var m in marks) s.Tap(m.gameObject);
		// Each spot shows a mark and stops taking taps.
		Assert.All(marks, m => Assert.True(m.enabled && !m.collider.enabled));
		// Stamping all five spots uses up the inked stamp.
		Assert.DoesNotContain("st13itemStamp1", s.Items.ItemName);
		Close(s, s.ZoomClose);
		s.Tap(door);
		// The door does not reveal the letter while the pattern is unsolved.
		Assert.False(bgLetter.gameObject.activeSelf);
		// The wrong try swaps the last two presses.
		Solve(s, () => Push(p, 1, 3, 0, 2), () => Push(p, 1, 3, 2, 0));
		DoorThenLetter(s, door, bgLetter, letter);
	}

	[Fact]
	public void Stage14_ToiFlowerShowsHintKanaOpensBoxWithLetter()
	{
		KanaTenkey t = null;
		GameObject flower = null, pot = null, letter = null;
		SpriteRenderer[] set = null, hints = null;
		var s = StageScene.Start(14, sc =>
		{
			// A KanaTenkey in room 0 with an OK button and answer 3,1.
			t = ZoomTenkey<KanaTenkey>(sc, 0, 4, true, 3, 1);
			Set(t, "かなの基本画像名", "kana_");
			// Digits index this list: the answer's last entry 1 maps to "い".
			Set(t, "kana", new List<string> { "あ", "い", "う", "え", "お" });
			var onPot = Rend("ItemToiFlower", sc.Rooms[1], true);
			flower = onPot.gameObject;
			// The pot flower's "Item1" child gives the picked-up item its name.
			Make<SpriteRenderer>("Item1", onPot.transform).sprite = new Sprite { name = "st14itemFlower" };
			Set(sc.Manager, "bgToiFlowerOnPot", onPot);
			pot = sc.RoomObject(2, "SetToiFlower");
			Set(sc.Manager, "setToiFlower", set = new[] { Rend("Toi0", pot.transform), Rend("Toi1", pot.transform) });
			Set(sc.Manager, "hintMark", hints = new[] { Rend("Hint0", pot.transform), Rend("Hint1", pot.transform) });
			foreach (var r in set.Concat(hints)) r.enabled = false;
			// Hint marks start hidden and fully transparent.
			foreach (var r in hints) r.color = new Color(1f, 1f, 1f, 0f);
			letter = Letter(sc.ItemBoxOpen.transform);
			sc.ZoomPoint(3, "BG_ItemBox");
		});
		s.PlayOpeningTalk(true);
		s.Tap(flower);
		Assert.False(flower.activeSelf);
		Select(s, "st14itemFlower");
		s.Tap(pot);
		EngineHost.RunSeconds(1f);
		Assert.All(set, r => Assert.True(r.enabled));
		// One second after the flower is set, the Toi sprites are shown and the hints have faded
		// in to full alpha.
		Assert.All(hints, r => Assert.Equal(1f, r.color.a, 2));
		Assert.Equal("st14 短文7", s.WordsText.text);
		Assert.DoesNotContain("st14itemFlower", s.Items.ItemName);
		// The box stays shut before the kana code is entered.
		Assert.False(OpenItemBox(s));
		Close(s, s.ZoomClose);
		Solve(s, () => Enter(t, 3, 0), () => Enter(t, 3, 1));
		// The second display shows base name plus kana, "kana_" + "い".
		Assert.Equal("kana_い", t.transform.Find("Display1").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		Assert.True(OpenItemBox(s));
		s.Tap(letter);
		Cleared(s);
	}

	[Fact]
	public void Stage15_ToastedBreadThenCodeDoorLetter()
	{
		NumberTenkey t = null; ItemZoomPoint bgLetter = null;
		GameObject dish = null, toaster = null, door = null, letter = null;
		SpriteRenderer bread = null, pan = null; SpriteRenderer[] lamps = null;
		var s = StageScene.Start(15, sc =>
		{
			// A NumberTenkey in room 0 with an OK button, answer 5,2,4 and digit base name "num_".
			t = ZoomTenkey<NumberTenkey>(sc, 0, 9, true, 5, 2, 4);
			Set(t, "数字の基本画像名", "num_");
			dish = Pickup(sc.Rooms[1], "ItemBreadOnDish", 1, "st15itemPanOnDish");
			toaster = sc.RoomObject(2, "ToaSter");
			Set(sc.Manager, "lamp", lamps = new[] { Rend("LampOff", toaster.transform), Rend("LampOn", toaster.transform) });
			// The lamp starts with LampOff shown and LampOn hidden.
			lamps[1].enabled = false;
			bread = Rend("ItemBread", toaster.transform, true);
			// The toasted bread starts hidden and untappable; its "Item2" child names the item it
			// gives.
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
		// Putting the bread in turns the lamp on, shows the bread and pan and locks the toaster.
		Assert.False(toaster.collider.enabled);
		EngineHost.RunSeconds(2.5f);
		// After 2.5 s the lamp is off and the bread animation plays, but the bread can't be tapped
		// yet.
		Assert.True(lamps[0].enabled && !lamps[1].enabled && bread.animation.isPlaying && !bread.collider.enabled);
		EngineHost.RunSeconds(0.7f);
		// By 3.2 s in all, the bread is tappable.
		Assert.True(bread.collider.enabled);
		s.Tap(bread.gameObject);
		Assert.False(pan.gameObject.activeSelf);
		Assert.Contains("st15itemPan", s.Items.ItemName);
		s.Tap(door);
		// The door does not reveal the letter before the code is entered.
		Assert.False(bgLetter.gameObject.activeSelf);
		Solve(s, () => Enter(t, 5, 2, 3), () => Enter(t, 5, 2, 4));
		// The third display shows "num_" + the last digit 4.
		Assert.Equal("num_4", t.transform.Find("Display2").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		DoorThenLetter(s, door, bgLetter, letter);
	}
}
