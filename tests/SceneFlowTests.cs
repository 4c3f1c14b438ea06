// The screens outside the stages, each driven as a player would: frames, taps on NGUI buttons, and where the game goes next.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneFlowTests : GameTest
{
	/// <summary>
	/// Tries a click once per frame for at most 300 frames and stops at the first click that
	/// returns true. It returns without failing if none is accepted, so the test's later assertions
	/// show whether the press landed.
	/// </summary>
	static void Press(UIEventTrigger b)
	{
		for (int f = 0; f < 300 && !b.Click(); f++) EngineHost.RunFrames(1);
	}

	/// <summary>
	/// Swaps the engine's scene builder for the list's Add, so each scene a screen asks to load is
	/// recorded in order. Tests then compare against a single-element array to prove exactly one
	/// load happened.
	/// </summary>
	List<string> RecordLoads()
	{
		var loads = new List<string>();
		EngineHost.SceneBuilder = loads.Add;
		return loads;
	}

	[Theory]
	[InlineData("", 0)]
	[InlineData("FromToBadEnd,isTrueEnd", 3)]
	[InlineData("FromToTrueEnd", 2)]
	[InlineData("isTrueEnd", 2)]
	public void Title_PictureAndLogoFollowTheEndFlags(string flags, int picture)
	{
		// RemoveEmptyEntries makes the empty row set no flag at all. Each listed flag is stored as
		// the string "true".
		foreach (var f in flags.Split(',', StringSplitOptions.RemoveEmptyEntries)) PlayerPrefs.SetString(f, "true");
		var t = TitleScene.Build();
		EngineHost.RunFrames(1);
		// IndexOf gives -1 when the shown sprite is not one of the title pictures, which fails
		// every case below.
		int shown = Array.IndexOf(t.Pictures, t.Picture.sprite2D);
		// With no end flags the title may show either picture 0 or 1. The flag rows each expect
		// one exact picture.
		if (picture == 0) Assert.InRange(shown, 0, 1);
		else Assert.Equal(picture, shown);
		// Only the rows expecting picture 2 ("FromToTrueEnd" and "isTrueEnd" alone) expect logo 1.
		// The empty and bad-end rows expect logo 0.
		Assert.Same(t.Logos[picture == 2 ? 1 : 0], t.Logo.sprite2D);
		Assert.Equal("さわやかな光", AudioController.CurrentMusic);
		AssertNoErrors();
	}

	[Theory]
	[InlineData("StartBtn", "OP", true)]
	[InlineData("SelectBtn", "StageSelect", false)]
	[InlineData("EndingBtn", "Ending", true)]
	public void Title_ButtonFadesOutAndLoadsItsScene_SecondPressIgnored(string button, string scene, bool promo)
	{
		var t = TitleScene.Build();
		// canDisplay decides whether the promo panel is open once the first second has run.
		t.Promo.canDisplay = promo;
		EngineHost.RunSeconds(1f);
		Assert.Equal(0f, t.Fade.alpha);
		// With the fade finished its collider is off, so taps can reach the buttons under it.
		Assert.False(t.Fade.collider.enabled);
		Assert.Equal(promo, t.Promo.gameObject.activeSelf);
		if (promo)
		{
			Assert.True(t.CloseBtn.Click());
			Assert.False(t.Promo.gameObject.activeSelf);
		}
		var loads = RecordLoads();
		var b = new[] { t.StartBtn, t.SelectBtn, t.EndingBtn }.Single(x => x.name == button);
		Assert.True(b.Click());
		EngineHost.RunFrames(10);
		(b == t.StartBtn ? t.SelectBtn : t.StartBtn).Click();
		EngineHost.RunFrames(10);
		// Twenty frames after the first press the fade is partway in, with alpha between 0.8 and
		// 0.9.
		Assert.InRange(t.Fade.alpha, 0.8f, 0.9f);
		EngineHost.RunSeconds(1f);
		Assert.Equal(new[] { scene }, loads);
		Assert.Null(AudioController.CurrentMusic);
		AssertNoErrors();
	}

	[Fact]
	public void Opening_ElevenLinesWithTheirEvents_ThenSt1()
	{
		EngineHost.Reset("OP");
		var o = FlowScenes.Opening();
		EngineHost.RunSeconds(1.6f);
		Assert.Equal(0f, o.Fade.alpha);
		Assert.Equal("OP,st12の1枚絵,st20夕暮れ時", AudioController.CurrentMusic);
		Press(o.Advance);
		Press(o.Advance);
		// Two presses reach line index 2 while the writer is still running, and Advance refuses a
		// click until writing ends.
		Assert.Equal(o.Text[2], o.Label.text);
		Assert.True(o.Writer.isActive);
		Assert.False(o.Advance.Click());
		EngineHost.RunSeconds(3.1f);
		Assert.Equal(1f, o.Letter.alpha);
		Press(o.Advance);
		Press(o.Advance);
		Press(o.Advance);
		EngineHost.RunSeconds(1f);
		// After the picture lines, the first of the three pictures has faded out and the other two
		// are fully shown.
		Assert.Equal(new[] { 0f, 1f, 1f }, o.Pictures.Select(p => p.alpha));
		Press(o.Advance);
		EngineHost.RunSeconds(2.1f);
		Assert.Equal(0f, o.Letter.alpha);
		Press(o.Advance);
		Press(o.Advance);
		Assert.Equal(o.Text[8], o.Label.text);
		// The advance button is hidden from line index 8 until the flush sequence ends.
		Assert.False(o.Advance.gameObject.activeSelf);
		EngineHost.RunSeconds(2.4f);
		Assert.InRange(o.Flush.alpha, 0.9f, 1f);
		var seen = new HashSet<Sprite>();
		// Sampling the flush sprite over eight frames must hit every Future sprite, so it cycles
		// through them rather than holding one.
		for (int i = 0; i < 8; i++) { EngineHost.RunFrames(1); seen.Add(o.Flush.sprite2D); }
		Assert.Equal(o.Future.Length, seen.Count);
		EngineHost.RunSeconds(3.2f);
		Assert.Equal(0f, o.Flush.alpha);
		Assert.True(o.Advance.gameObject.activeSelf);
		Assert.Equal(o.Text[9], o.Label.text);
		Press(o.Advance);
		Assert.Equal(o.Text[10], o.Label.text);
		Press(o.Advance);
		// The last press does not load at once. The load of "st1" appears only after the fade time
		// has run.
		Assert.Null(EngineHost.LastLoadRequest);
		EngineHost.RunSeconds(1.6f);
		Assert.Equal("st1", EngineHost.LastLoadRequest);
		AssertNoErrors();
	}

	[Theory]
	[InlineData("st3", "GoToHome", "st3")]
	[InlineData("GoToHome", "st3", "Title")]
	public void StageSelect_ShowsProgressScrollsAndLoads(string first, string second, string scene)
	{
		EngineHost.Reset("StageSelect");
		// Stages 1 and 2 are cleared, and love choices 0 and 12 are saved, to check the grid
		// against these prefs.
		PlayerPrefs.SetString("ClearStage1", "Clear");
		PlayerPrefs.SetString("ClearStage2", "Clear");
		PlayerPrefs.SetString("loveryChoose_0", "true");
		PlayerPrefs.SetString("loveryChoose_12", "true");
		var s = FlowScenes.StageSelect();
		AudioController.PlayMusic("さわやかな光");
		EngineHost.RunSeconds(1f);
		Assert.Equal(0f, s.Fade.alpha);
		// Music started before the scene runs is stopped by the stage select screen.
		Assert.Null(AudioController.CurrentMusic);
		for (int i = 0; i < 20; i++)
		{
			// Two cleared stages unlock three entries (0–2). The rest are grey and have their
			// colliders off.
			Assert.Equal(i < 3, s.Stages[i].collider.enabled);
			Assert.Equal(i < 3 ? Color.white : Color.gray, s.Stages[i].GetComponent<UI2DSprite>().color);
			Assert.Equal(i == 0 || i == 12 ? s.HeartOn : null, s.Hearts[i].sprite2D);
		}
		// Stage 7 has one digit, so only One shows and Two is hidden.
		Assert.Equal("stage_no_7", s.One[6].spriteName);
		Assert.False(s.Two[6].gameObject.activeSelf);
		// Stage 12 splits into digits: One holds the ones digit "2" at x 70 and Two holds the tens
		// digit "1" at x 46.
		Assert.Equal(("stage_no_2", 70f), (s.One[11].spriteName, s.One[11].transform.localPosition.x));
		Assert.Equal(("stage_no_1", 46f), (s.Two[11].spriteName, s.Two[11].transform.localPosition.x));
		Assert.True(s.Two[11].gameObject.activeSelf);
		Assert.True(s.Buttons["RightScroll"].Click());
		Assert.Equal(-640f, s.View.localPosition.x);
		Assert.True(s.Buttons["LeftScroll"].Click());
		Assert.Equal(0f, s.View.localPosition.x);
		Assert.False(s.Stages[3].Click());
		var loads = RecordLoads();
		// Maps "st3" to the third stage entry, so the two data rows can press a stage and Home in
		// either order. Whichever is pressed first decides the load.
		UIEventTrigger B(string n) => n == "st3" ? s.Stages[2] : s.Buttons[n];
		Assert.True(B(first).Click());
		B(second).Click();
		EngineHost.RunSeconds(1f);
		Assert.Equal(new[] { scene }, loads);
		AssertNoErrors();
	}

	[Fact]
	public void Ending_FadePicturesOutResultInThenButtons()
	{
		EngineHost.Reset("Ending");
		PlayerPrefs.SetString("reviewurl", "https://store.example/app?id=1");
		var e = FlowScenes.Ending();
		EngineHost.RunSeconds(0.9f);
		Assert.Equal(0f, e.Fade.alpha);
		Assert.True(e.Font.animation.isPlaying);
		Assert.Equal("OP_ED_リザルト", AudioController.CurrentMusic);
		EngineHost.RunSeconds(1f);
		// Sends GoToTitle to the slide directly, which starts the fade-out of the pictures.
		e.Slide.gameObject.SendMessage("GoToTitle");
		EngineHost.RunSeconds(1.7f);
		Assert.Equal(new[] { 0f, 0f, 0f }, e.Images.Append(e.SlideSprite).Select(i => i.alpha));
		Assert.True(e.Result.gameObject.activeSelf);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(1f, e.Result.alpha);
		Assert.True(e.Review.Click());
		Assert.Equal("Fin", PlayerPrefs.GetString("ReviewFin"));
		Assert.True(e.Report.Click());
		Assert.Equal("https://store.example/app?id=1", EngineHost.OpenedURLs[0]);
		string mail = EngineHost.OpenedURLs[1];
		Assert.StartsWith("mailto:support@lostmemory.example?subject=%E8%84%B1", mail);
		// The mail subject is everything after the first '='. Once unescaped it must equal this
		// report title.
		Assert.Equal("脱出ロストメモリー：不具合報告ver101", Uri.UnescapeDataString(mail.Substring(mail.IndexOf('=') + 1)));
		var loads = RecordLoads();
		Assert.True(e.Title.Click());
		EngineHost.RunSeconds(1f);
		Assert.Equal(new[] { "Title" }, loads);
		AssertNoErrors();
	}

	[Fact]
	public void BadEndThenTrueEnd_SwapTheirFlagsFadeAndPostTheClearLog()
	{
		LogServer.Start();
		// The received list is cleared under its own lock, so entries from an earlier test cannot
		// satisfy the clear-log check.
		lock (LogServer.Received) LogServer.Received.Clear();
		PlayerPrefs.SetString("FromToTrueEnd", "true");
		EngineHost.Reset("BadEnd");
		FlowScenes.Screen<BadEnd>(out UISprite fade, out _);
		EngineHost.RunFrames(1);
		// Reaching the bad end sets FromToBadEnd and removes FromToTrueEnd. The true end below
		// does the reverse and also sets isTrueEnd.
		Assert.Equal("true", PlayerPrefs.GetString("FromToBadEnd"));
		Assert.False(PlayerPrefs.HasKey("FromToTrueEnd"));
		AssertClearLog("21");
		EngineHost.RunSeconds(2.6f);
		Assert.Equal(0f, fade.alpha);
		Assert.False(fade.collider.enabled);

		EngineHost.Reset("TrueEnd");
		var end = FlowScenes.Screen<TrueEnd>(out fade, out UILabel label);
		var tap = Button("Tap", end, "FadeOutLabelAndSprite");
		EngineHost.RunFrames(1);
		Assert.Equal("その後、俺が未来を見ることは…\n2度と無くなった。", label.text);
		Assert.Equal(("true", "true"), (PlayerPrefs.GetString("isTrueEnd"), PlayerPrefs.GetString("FromToTrueEnd")));
		Assert.False(PlayerPrefs.HasKey("FromToBadEnd"));
		AssertClearLog("20");
		// The tap fades the label out first. The fade object is deactivated only once its own fade
		// ends.
		Assert.True(tap.Click());
		EngineHost.RunSeconds(2.4f);
		Assert.False(label.gameObject.activeSelf);
		Assert.True(fade.gameObject.activeSelf);
		EngineHost.RunSeconds(1.3f);
		Assert.False(fade.gameObject.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void Result_ReviewThenSelectLoadsStageSelect()
	{
		EngineHost.Reset("st4");
		PlayerPrefs.SetString("reviewurl", "https://store.example/app?id=1");
		var r = FlowScenes.Screen<ResultManager>(out UISprite fade, out _);
		var review = Button("ReviewBtn", r, "OnPressBtnReview");
		var select = Button("SelectBtn", r, "OnpressSelectBtn");
		AudioController.PlayMusic("st4");
		EngineHost.RunSeconds(0.9f);
		Assert.Equal(0f, fade.alpha);
		Assert.True(review.Click());
		// Exactly one URL is opened, the stored review URL.
		Assert.Equal(("Fin", "https://store.example/app?id=1"), (PlayerPrefs.GetString("ReviewFin"), EngineHost.OpenedURLs.Single()));
		Assert.Contains("UIボタン系", AudioController.PlayedSounds);
		Assert.True(select.Click());
		EngineHost.RunSeconds(0.6f);
		// Select loads StageSelect and stops the stage music.
		Assert.Equal(("StageSelect", null), (EngineHost.LastLoadRequest, AudioController.CurrentMusic));
		AssertNoErrors();
	}
}
