// Stages 1–5 played as a player would: opening talk, puzzle chain, letter and saved clear.
using UnityEngine;
using Xunit;
using static Keypads;

public class Stages01to05Tests : GameTest
{
	// A number tenkey checked by its OK button, displays "num_"+count.
	static NumberTenkey Tenkey(Transform parent, params int[] answer)
	{
		// Builds the keypad from the shared Keypads helper with the given answer digits.
		var t = Keypads.Tenkey<NumberTenkey>(parent, 9, true, answer);
		// The display sprite names are this prefix followed by the digit shown.
		Set(t, "数字の基本画像名", "num_");
		return t;
	}

	[Fact]
	public void Stage1_TalkThenLetterClears()
	{
		GameObject letter = null;
		var s = StageScene.Start(1, sc => letter = Letter(sc.Rooms[0].transform));
		s.PlayOpeningTalk(true);
		// PlayOpeningTalk(true) picks the right answer, so stage 1's love choice is saved.
		Assert.Equal("true", PlayerPrefs.GetString("loveryChoose_0"));
		s.Tap(letter);
		Cleared(s);
	}

	[Fact]
	public void Stage2_FlowerTenkeyOpensBoxWithLetter()
	{
		NumberTenkey t = null;
		GameObject flower = null, letter = null, up = null;
		var s = StageScene.Start(2, sc =>
		{
			flower = Pickup(sc.Rooms[1], "Itemst2Flower", 1, "st2itemFlower");
			Set(sc.Manager, "tenkeyUp", sc.ZoomPoint(2, "BG_Tenkey"));
			t = Tenkey((up = sc.ZoomUp("UpTenkey")).transform, 4, 0, 7);
			// The box's collider starts off, so it cannot be opened before the code is solved.
			sc.ItemBoxClose.collider.enabled = false;
			letter = Letter(sc.ItemBoxOpen.transform);
		});
		// PlayOpeningTalk(false) picks the other answer, so no love choice is saved for stage 2.
		s.PlayOpeningTalk(false);
		Assert.Equal("", PlayerPrefs.GetString("loveryChoose_1"));
		s.Tap(flower);
		Assert.Equal("st2itemFlower", s.Items.ItemName[0]);
		s.Tap(s.Rooms[2].Find("BG_Tenkey").gameObject);
		Assert.True(StageScene.IsUp(up));
		WrongThenRight(s, () => Enter(t, 4, 0, 6), () => Enter(t, 4, 0, 7));
		// The third display shows 7, the last digit of the right code 4 0 7.
		Assert.Equal("num_7", t.transform.Find("Display2").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
		// Once solved, the keypad's zoom point is disabled, and after that the box opens on tap.
		Assert.False(s.Rooms[2].Find("BG_Tenkey").collider.enabled);
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf);
		s.Tap(letter);
		Cleared(s);
	}

	[Fact]
	public void Stage3_KeyOpensBoxWithLetter()
	{
		GameObject key = null, letter = null;
		var s = StageScene.Start(3, sc =>
		{
			key = Pickup(sc.Rooms[3], "ItemKey", 1, "itemKey");
			letter = Letter(sc.ItemBoxOpen.transform);
		});
		s.PlayOpeningTalk(true);
		s.Tap(key);
		// Tapping the box without the key selected leaves it closed. With the key selected it
		// opens and the key leaves the bar.
		s.Tap(s.ItemBoxClose);
		Assert.False(s.ItemBoxOpen.activeSelf);
		s.Press(s.ItemBoxes[0]);
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf);
		Assert.False(s.OwnItems[0].enabled);
		s.Tap(letter);
		Cleared(s);
	}

	[Fact]
	public void Stage4_PaperPieceOnWallTenkeyDoorLetter()
	{
		NumberTenkey t = null;
		GameObject paper = null, piece = null, wall = null, door = null, letter = null;
		var s = StageScene.Start(4, sc =>
		{
			paper = Pickup(sc.Rooms[2], "BaseSheel", 1, "st4BasePaper");
			piece = Make<BoxCollider>("BaseSheel", sc.ItemUp("st4BasePaper").transform).gameObject;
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
			letter = Letter(bg.transform);
			bg.gameObject.SetActive(false);
			door = d.gameObject;
		});
		s.PlayOpeningTalk(true);
		s.Tap(paper);
		// Two presses zoom the paper, and tapping the piece on it gives the wall decoration in
		// slot 0.
		s.Press(s.ItemBoxes[0]);
		s.Press(s.ItemBoxes[0]);
		s.Tap(piece);
		Assert.Equal("st4itemWallDeko", s.OwnItems[0].spriteName);
		s.Press(s.ItemBoxes[0]);
		s.Tap(wall);
		// Using the decoration on the wall shows both tree sprites and frees slot 0.
		var tree = Get<SpriteRenderer[]>(s.Manager, "treeSheel");
		Assert.True(tree[0].enabled && tree[1].enabled);
		Assert.Equal("", s.Items.ItemName[0]);
		s.Tap(s.Rooms[4].Find("BG_Tenkey").gameObject);
		// With the wrong code 2 5 1 7 the door stays hidden. The right code 2 5 1 8 disables the
		// keypad and lets the door tap show it.
		Enter(t, 2, 5, 1, 7);
		s.Tap(door);
		Assert.False(door.GetComponent<SpriteRenderer>().enabled);
		Enter(t, 2, 5, 1, 8);
		Assert.False(s.Rooms[4].Find("BG_Tenkey").collider.enabled);
		s.Tap(door);
		Assert.True(door.GetComponent<SpriteRenderer>().enabled);
		s.Tap(letter);
		Cleared(s);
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
			battery = Pickup(sc.ItemUp("st5itemBattery").transform, "ItemBattery", 1, "st5itemBattery");
			duck = sc.RoomObject(6, "DuckDall");
			bgLetter = sc.ItemZoomPoint(6, "BG_itemLeter");
			// The letter's zoom point starts fully transparent with its collider off. The duck
			// step is what reveals it.
			var r = bgLetter.gameObject.AddComponent<SpriteRenderer>();
			r.color = new Color(1f, 1f, 1f, 0f);
			bgLetter.collider.enabled = false;
			letter = Letter(sc.ItemUp("itemLeter").transform);
			Set(sc.Manager, "bgBattery", bgBattery);
			Set(sc.Manager, "bgLetter", bgLetter);
			bgBattery.gameObject.SetActive(false);
		});
		s.PlayOpeningTalk(true);
		s.Tap(s.ItemBoxClose);
		Assert.False(s.ItemBoxOpen.activeSelf);
		s.Tap(s.Rooms[1].Find("BG_Tenkey").gameObject);
		WrongThenRight(s, () => Enter(t, 3, 1, 8), () => Enter(t, 3, 1, 9));
		s.Tap(s.ItemBoxClose);
		// The right code 3 1 9 lets the box open, and that shows the battery's zoom point.
		Assert.True(s.ItemBoxOpen.activeSelf && bgBattery.gameObject.activeSelf);
		s.Tap(bgBattery.gameObject);
		s.Tap(battery);
		Assert.Equal("st5itemBattery", s.Items.ItemName[0]);
		Assert.False(bgBattery.gameObject.activeSelf);
		s.Tap(duck);
		// Tapping the duck without the battery selected leaves the letter point disabled.
		Assert.False(bgLetter.collider.enabled);
		s.Press(s.ItemBoxes[0]);
		s.Tap(duck);
		var ducks = Get<SpriteRenderer[]>(s.Manager, "duckDall");
		// With the battery used, the duck switches to its open-mouth sprite. After 1.5 s the
		// letter point is fully opaque and tappable.
		Assert.Same(Get<Sprite[]>(s.Manager, "openMouthDuckDall")[0], ducks[0].sprite);
		EngineHost.RunSeconds(1.5f);
		Assert.True(bgLetter.GetComponent<SpriteRenderer>().color.a == 1f && bgLetter.collider.enabled);
		s.Tap(bgLetter.gameObject);
		s.Tap(letter);
		Cleared(s);
	}
}
