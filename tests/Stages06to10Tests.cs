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

	void Select(int slot) { s.Press(s.ItemBoxes[slot]); }

	void TakeLetter(int stage, ItemZoomPoint bg)
	{
		s.Tap(bg.gameObject);
		Assert.True(StageScene.IsUp(EngineHost.FindAny("Item_itemLeter")));
		s.Tap(letter);
		EngineHost.RunFrames(3);
		Assert.Equal("itemLeter", s.Items.ItemName.First(n => n != ""));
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
		s.Tap(s.ItemBoxClose);
		Assert.True(s.ItemBoxOpen.activeSelf && bg.gameObject.activeSelf && !tenkey.gameObject.activeSelf);
		TakeLetter(6, bg);
	}
}
