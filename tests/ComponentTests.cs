// The remaining components, each through the real component in a small scene (with the tenkey column wrap).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EscapeGameData;
using Xunit;
using static ComponentScene;
using static Keypads;

public class ComponentTests : GameTest
{
	/// <summary>
	/// Sprites are named by name plus index, so Sprites("panel", 4) gives panel0 to panel3.
	/// </summary>
	static Sprite[] Sprites(string name, int n) { return Enumerable.Range(0, n).Select(i => new Sprite { name = name + i }).ToArray(); }
	/// <summary>
	/// Returns the name of the tk2d sprite in DisplayN, as last set through SetSprite.
	/// </summary>
	static string Shown(Tenkey k, int column) { return k.transform.Find("Display" + column).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name; }
	static Sprite Panel(Tenkey k, int column) { return k.transform.Find("Panel" + column).GetComponent<SpriteRenderer>().sprite; }

	// A right answer reaches the GameManager as true and the keys go off 0.12 s later.
	static void AssertRightThenKeysOff(Tenkey k, TenkeyReceiver gm)
	{
		Assert.True(gm.Got.Last());
		Assert.True(KeysOn(k));
		// 0.1 s is still before the keys go off and 0.15 s is after, so the two checks bracket the
		// 0.12 s.
		EngineHost.RunSeconds(0.1f);
		Assert.True(KeysOn(k));
		EngineHost.RunSeconds(0.05f);
		Assert.False(KeysOn(k));
		AssertNoErrors();
	}

	[Theory]
	[InlineData(typeof(NumberTenkey), "数字の基本画像名")]
	[InlineData(typeof(MarkTenkey), "画像の基本画像名")]
	public void Number_and_mark_tenkeys_report_each_change_and_a_right_answer_disables_the_keys(Type type, string baseName)
	{
		var gm = TenkeyReceiver.Make();
		// The answer is {1, 2}. Up(k, 0) and then Up(k, 1, 2) make three presses, with the last
		// argument counting presses. Every press reports, so only the third report is true.
		var k = Tenkey(type, 2, 9, false, t => { Set(t, baseName, "num"); Set(t, "answer", new List<int> { 1, 2 }); });
		Up(k, 0);
		Up(k, 1, 2);
		Assert.Equal(new[] { "num1", "num2" }, new[] { Shown(k, 0), Shown(k, 1) });
		Assert.Equal(new[] { false, false, true }, gm.Got);
		AssertRightThenKeysOff(k, gm);
	}

	[Fact]
	public void Kana_tenkey_checks_a_number_answer_and_a_string_answer()
	{
		var gm = TenkeyReceiver.Make();
		var kana = new List<string> { "あ", "い", "う" };
		var byNumber = Tenkey<KanaTenkey>(1, 2, false, t =>
		{
			Set(t, "かなの基本画像名", "kana"); Set(t, "kana", kana); Set(t, "answer", new List<int> { 2 });
		});
		// Two presses from the first kana land on kana[2], "う", which matches the number answer 2.
		Up(byNumber, 0, 2);
		Assert.Equal("kanaう", Shown(byNumber, 0));
		Assert.Equal(new[] { false, true }, gm.Got);
		AssertRightThenKeysOff(byNumber, gm);

		gm.Got.Clear();
		var byString = Tenkey<KanaTenkey>(2, 2, false, t =>
		{
			// type 1 switches the check to answer_string. Each display starts on "kanaあ", and one
			// press on column 0 plus two on column 1 give "い" and "う".
			SetEnum(t, "type", 1);
			Set(t, "かなの基本画像名", "kana"); Set(t, "kana", kana); Set(t, "answer_string", new List<string> { "い", "う" });
			foreach (tk2dSprite d in Get<List<tk2dSprite>>(t, "tenkeyDisplay")) d.SetSprite("kanaあ");
		});
		Up(byString, 0);
		Up(byString, 1, 2);
		Assert.Equal(new[] { false, false, true }, gm.Got);
		AssertRightThenKeysOff(byString, gm);
	}

	[Fact]
	public void Panel_tenkey_column_wraps_both_ways_and_one_answer_is_checked()
	{
		var gm = TenkeyReceiver.Make();
		var sprites = Sprites("panel", 4);
		var k = Tenkey<PanelTenkey>(2, 3, false, t => { Set(t, "panelSprite", sprites.ToList()); Set(t, "answer", new List<int> { 2, 1 }); });
		// Four presses up on a column of four sprites wrap round from panel0 back to panel0.
		Up(k, 1, 4);
		Assert.Same(sprites[0], Panel(k, 1));
		// Down from the first sprite wraps to the last one, panel3.
		Down(k, 0);
		Assert.Same(sprites[3], Panel(k, 0));
		// Another Down leaves column 0 on 2, and one Up puts column 1 on 1, matching the answer
		// {2, 1}. Seven presses in all give seven reports, and only the last is true.
		Down(k, 0);
		Up(k, 1);
		Assert.Same(sprites[1], Panel(k, 1));
		Assert.Equal(new[] { false, false, false, false, false, false, true }, gm.Got);
		AssertRightThenKeysOff(k, gm);
	}

	[Fact]
	public void Panel_tenkey_with_many_answers_is_checked_by_the_ok_button()
	{
		var gm = TenkeyReceiver.Make();
		var k = Tenkey<PanelTenkey>(2, 3, true, t =>
		{
			// answerType 1 makes the tenkey wait for the OK button and accept either listed
			// answer, {0, 3} or {1, 1}.
			SetEnum(t, "answerType", 1);
			Set(t, "panelSprite", Sprites("panel", 4).ToList());
			var answers = new List<PanelTenkey.Answer>();
			foreach (var a in new[] { new List<int> { 0, 3 }, new List<int> { 1, 1 } }) { var x = new PanelTenkey.Answer(); Set(x, "numberAnswer", a); answers.Add(x); }
			Set(t, "multianswer", answers);
		});
		var ok = k.transform.Find("OkBtn").GetComponent<SpriteRenderer>();
		// A press alone reports nothing in this mode.
		Up(k, 0);
		Assert.Empty(gm.Got);
		// The columns read {1, 0}, which matches neither answer, so OK reports false. The OK
		// sprite turns gray and is white again within 0.1 s.
		EngineHost.Tap(ok.gameObject);
		Assert.Equal(new[] { false }, gm.Got);
		Assert.Equal(Color.gray, ok.color);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(Color.white, ok.color);
		// The columns now read {1, 1}, the second answer, so the next OK reports true.
		Up(k, 1);
		EngineHost.Tap(ok.gameObject);
		Assert.Equal(new[] { false, true }, gm.Got);
		AssertRightThenKeysOff(k, gm);
	}

	[Fact]
	public void Pattern_tenkey_takes_numbers_from_the_buttons_clears_a_wrong_input_and_disables_after_a_right_one()
	{
		var gm = TenkeyReceiver.Make();
		PatternTenkey pattern = null;
		List<SpriteRenderer> btns = null;
		Sprite up = new Sprite { name = "up" }, pressed = new Sprite { name = "pressed" };
		EngineHost.Build(() =>
		{
			Make<EscapeGame>("EscapeGame");
			// The pushes below show that 2, 1, 3 is the sequence this pad accepts.
			pattern = PatternPad(null, 2, 1, 3);
			btns = Get<List<SpriteRenderer>>(pattern, "btn");
			for (int i = 0; i < 4; i++)
			{
				var b = btns[i].GetComponent<PushPatternBtn>();
				// witchEffet i % 3 gives buttons 0 to 3 the effects 0, 1, 2 and 0. By the checks
				// below, button 1 swaps to the pressed sprite and button 2 turns gray, each for
				// 0.3 s.
				SetEnum(b, "witchEffet", i % 3); Set(b, "エフェクト効果時間", 0.3f); Set(b, "元の画像", up); Set(b, "押した時に表示する画像", pressed);
				btns[i].sprite = up;
			}
		});
		// The receiver replaces the game's manager after Build and before the first frame runs.
		EscapeGame.Instance.GameManager = gm;
		EngineHost.RunFrames(1);
		// Three pushes make one report. The sequence 1, 2, 3 is wrong, so a single false arrives.
		Push(pattern, 1, 2, 3);
		Assert.Equal(new[] { false }, gm.Got);
		Assert.Same(pressed, btns[1].sprite);
		Assert.Equal(Color.gray, btns[2].color);
		EngineHost.RunSeconds(0.3f);
		Assert.Same(up, btns[1].sprite);
		Assert.Equal(Color.white, btns[2].color);
		// Two pushes are not yet a full input and report nothing. The third push completes 2, 1, 3
		// and reports true.
		Push(pattern, 2, 1);
		Assert.Equal(new[] { false }, gm.Got);
		Push(pattern, 3);
		Assert.Equal(new[] { false, true }, gm.Got);
		// After a right input, every button's collider is off.
		Assert.All(btns, b => Assert.False(b.collider.enabled));
		AssertNoErrors();
	}

	static Camera MainCamera()
	{
		var cam = Make<Camera>("Main Camera");
		cam.gameObject.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		return cam;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Vector3 d = expected - actual;
		// The sum of the absolute differences on the three axes must stay under 0.01.
		Assert.True(Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z) < 0.01f, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void Drag_follows_the_finger_clamped_on_x_y_both_or_none()
	{
		var drags = new DrugAction[4];
		EngineHost.Build(() =>
		{
			MainCamera();
			for (int i = 0; i < 4; i++)
			{
				drags[i] = Make<DrugAction>("Drag" + i);
				drags[i].gameObject.AddComponent<BoxCollider>();
				// dragClamp values 0 to 3 mean none, x only, y only and both. mixPos and maxPos
				// bound x to [-1, 1] and y to [-2, 2].
				SetEnum(drags[i], "dragClamp", i);
				Set(drags[i], "mixPos", new Vector3(-1f, -2f, 0f));
				Set(drags[i], "maxPos", new Vector3(1f, 2f, 0f));
			}
		});
		EngineHost.RunFrames(1);
		// a finger 10 units up and right of the objects (113.6 px a unit: 1136 px high screen, orthographic size 5)
		foreach (var d in drags) { EngineHost.Tap(d.gameObject); EngineHost.Drag(d.gameObject, new Vector3(320f + 1136f, 568f + 1136f, 0f)); }
		// Unclamped, the object ends 10 units up and right of the origin.
		Near(new Vector3(10f, 10f, 0f), drags[0].transform.localPosition);
		Near(new Vector3(1f, 10f, 0f), drags[1].transform.localPosition);
		Near(new Vector3(10f, 2f, 0f), drags[2].transform.localPosition);
		Near(new Vector3(1f, 2f, 0f), drags[3].transform.localPosition);
		AssertNoErrors();
	}

	[Fact]
	public void Move_position_goes_to_the_target_y_and_back_with_its_collider_off_while_moving()
	{
		MovePosition move = null;
		EngineHost.Build(() =>
		{
			Make<EscapeGame>("EscapeGame");
			move = Make<MovePosition>("Lid");
			move.gameObject.AddComponent<BoxCollider>();
			move.transform.localPosition = new Vector3(1f, 0f, 0f);
			// Only the target's y is used: x stays 1 even though targetPos.x is 5, as the final
			// check shows.
			Set(move, "targetPos", new Vector3(5f, 3f, 0f));
			Set(move, "移動時間", 0.5f);
		});
		EngineHost.RunFrames(1);
		foreach (float y in new[] { 3f, 0f })
		{
			EngineHost.Tap(move.gameObject);
			// Halfway through the 0.5 s move, y must be strictly inside the path with a 0.1
			// margin, which for y = 3 means 0.1 to 2.9. The collider stays off until the move
			// ends.
			EngineHost.RunSeconds(0.25f);
			Assert.False(move.collider.enabled);
			Assert.InRange(move.transform.localPosition.y, Math.Min(y, 3f - y) + 0.1f, Math.Max(y, 3f - y) - 0.1f);
			// 0.65 s in all is past the 0.5 s move, so the object has arrived and its collider is
			// back on. The second pass goes back to y = 0.
			EngineHost.RunSeconds(0.4f);
			Assert.True(move.collider.enabled);
			Near(new Vector3(1f, y, 0f), move.transform.localPosition);
		}
		AssertNoErrors();
	}

	[Fact]
	public void Viewport_camera_fits_its_rect_and_size_to_the_two_corners()
	{
		UIViewport view = null;
		EngineHost.Build(() =>
		{
			MainCamera();
			view = Make<UIViewport>("ViewportCamera");
			view.topLeft = Make<Transform>("TopLeft");
			view.topLeft.position = new Vector3(-2f, 3f, 0f);
			view.bottomRight = Make<Transform>("BottomRight");
			view.bottomRight.position = new Vector3(2f, -1f, 0f);
			view.fullSize = 2f;
		});
		EngineHost.RunFrames(1);
		// corners at (92.8, 908.8) and (547.2, 454.4) px on the 640x1136 screen
		Rect r = view.camera.rect;
		// x = 92.8 / 640 = 0.145, y = 454.4 / 1136 = 0.4, width = (547.2 - 92.8) / 640 = 0.71, and
		// height = (908.8 - 454.4) / 1136 = 0.4.
		Assert.Equal(new[] { 0.145f, 0.4f, 0.71f, 0.4f }, new[] { r.x, r.y, r.width, r.height }.Select(v => (float)Math.Round(v, 3)));
		// The expected 0.8 equals fullSize 2 times the 0.4 height fraction.
		Assert.Equal(0.8f, view.camera.orthographicSize, 3);
		AssertNoErrors();
	}

	[Fact]
	public void Flush_fade_fades_the_sprites_out_over_3s_then_hides_them()
	{
		FlushFade flush = null;
		var sprites = new SpriteRenderer[2];
		EngineHost.Build(() =>
		{
			flush = Make<FlushFade>("FlushFade");
			for (int i = 0; i < 2; i++) sprites[i] = Make<SpriteRenderer>("Bad" + i);
			Set(flush, "badSprite", sprites);
		});
		flush.FadeSprite();
		EngineHost.RunSeconds(1.5f);
		// Halfway through the 3 s fade, alpha is near 0.5 and the sprites are still active.
		Assert.InRange(sprites[0].color.a, 0.4f, 0.6f);
		Assert.True(sprites[1].gameObject.activeSelf);
		EngineHost.RunSeconds(1.6f);
		// 3.1 s in all is past the fade, so alpha is 0 and each sprite's object is inactive.
		Assert.All(sprites, s => { Assert.Equal(0f, s.color.a); Assert.False(s.gameObject.activeSelf); });
		AssertNoErrors();
	}

	[Fact]
	public void Effect_blacks_out_lights_in_and_fades_to_another_room_behind_the_defence()
	{
		var s = StageScene.Start(1);
		var black = Get<UI2DSprite>(s.Effect, "blackOutSprite");
		// Alpha starts at 0 so that the blackout's rise to 1 can be seen.
		black.alpha = 0f;
		s.Effect.BlackOutEffect(1f);
		// In all three effects here, the defence object is active while the effect runs and
		// inactive once it is over.
		Assert.True(s.UIDefence.gameObject.activeSelf);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(1f, black.alpha);
		Assert.False(s.UIDefence.gameObject.activeSelf);

		// Reset to a clear white so the light-in effect's end colour, opaque black, can be told
		// apart.
		black.color = new Color(1f, 1f, 1f, 0f);
		s.Effect.LightInEffect();
		Assert.True(s.UIDefence.gameObject.activeSelf);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(new Color(0f, 0f, 0f, 1f), black.color);
		Assert.False(s.UIDefence.gameObject.activeSelf);

		bool done = false;
		// The room moves from 0 to 3. By 0.6 s the room has changed and the callback has run, and
		// by 1.2 s the fade alpha is back to 0.
		s.Effect.StartCoroutine(s.Effect.FadingMoveRoom(0, 3, () => done = true));
		Assert.True(s.UIDefence.gameObject.activeSelf);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(3, s.Room.RoomNo);
		Assert.True(done);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(0f, s.FadeAnime.alpha);
		Assert.False(s.UIDefence.gameObject.activeSelf);
		AssertNoErrors();
	}

	static SoundManager Sounds()
	{
		SoundManager sm = null;
		EngineHost.Build(() =>
		{
			sm = Make<SoundManager>("SoundManager");
			// BGM a has volume 0.5 and b has 1.0. Both SEs have 0.4.
			Set(sm, "bgm_list", new[] { "a", "b" }.Select((n, i) => { var b = new BGM { volume = 0.5f + i * 0.5f }; Set(b, "clip", new AudioClip { name = n }); return b; }).ToArray());
			Set(sm, "se_list", new[] { "x", "y" }.Select((n, i) => { var e = new SE { volume = 0.4f }; Set(e, "clip", new AudioClip { name = n }); return e; }).ToArray());
		});
		EngineHost.RunFrames(1);
		return sm;
	}

	[Fact]
	public void Sound_manager_plays_bgm_by_name_leaves_the_same_playing_clip_mutes_on_update_and_stops()
	{
		var sm = Sounds();
		var bgm = Get<AudioSource>(sm, "bgm_source");
		sm.PlayBGM("a");
		// Asking for the clip that is already playing leaves it as it is, so the loop set by the
		// first call stays on.
		sm.PlayBGM("a", false);
		Assert.True(bgm.isPlaying && bgm.loop);
		Assert.Equal("a", bgm.clip.name);
		// The volume is applied by the next frame's update, not by PlayBGM.
		EngineHost.RunFrames(1);
		Assert.Equal(0.5f, bgm.volume);
		sm.PlayBGM("b", false);
		Assert.Equal("b", bgm.clip.name);
		Assert.False(bgm.loop);
		sm.bgm_mute = true;
		EngineHost.RunFrames(1);
		Assert.Equal(0f, bgm.volume);
		sm.bgm_mute = false;
		EngineHost.RunFrames(1);
		// Unmuted, the volume returns to b's own 1.0.
		Assert.Equal(1f, bgm.volume);
		sm.StopBGM();
		Assert.False(bgm.isPlaying);
		AssertNoErrors();
	}

	[Fact]
	public void Sound_manager_plays_se_on_a_free_source_mutes_on_update_and_stops()
	{
		var sm = Sounds();
		var se = Get<AudioSource[]>(sm, "se_source");
		sm.PlaySE("x");
		sm.PlaySE("y");
		// Playing x again takes no third source, so the slots hold x, y and an empty one.
		sm.PlaySE("x");
		Assert.Equal(new[] { "x", "y", null }, se.Take(3).Select(s => s.clip?.name));
		Assert.True(sm.IsPlaySE("x") && sm.IsPlaySE("y"));
		sm.se_mute = true;
		EngineHost.RunFrames(1);
		Assert.All(se, s => Assert.Equal(0f, s.volume));
		sm.se_mute = false;
		EngineHost.RunFrames(1);
		Assert.Equal(0.4f, se[0].volume);
		// StopSE stops only the named clip.
		sm.StopSE("x");
		Assert.False(sm.IsPlaySE("x"));
		Assert.True(sm.IsPlaySE("y"));
		sm.StopAllSE();
		Assert.False(sm.IsPlaySE("y"));
		AssertNoErrors();
	}

	[Fact]
	public void Legacy_scene_change_shows_the_saved_clear_marks_and_its_select_button_loads_stage_select()
	{
		EngineHost.Reset("StageSelect");
		// ClearStage 5 should turn on the marks Clear1 to Clear5 and leave Clear6 to Clear10 off.
		PlayerPrefs.SetInt("ClearStage", 5);
		var marks = new SpriteRenderer[10];
		EngineHost.Build(() =>
		{
			for (int i = 0; i < 10; i++) { marks[i] = Make<SpriteRenderer>("Clear" + (i + 1)); marks[i].enabled = false; }
			Make<SeceneChange>("SeceneChange");
		});
		EngineHost.RunFrames(1);
		Assert.Equal(Enumerable.Range(0, 10).Select(i => i < 5), marks.Select(m => m.enabled));
		AssertNoErrors();

		// from a stage, the select button loads the stage select scene
		EngineHost.Reset("st3");
		Sounds();
		SeceneChange change = null;
		EngineHost.Build(() => { Make<tk2dSprite>("FadeAnime"); change = Make<SeceneChange>("SeceneChange"); });
		change.StartCoroutine("Select");
		// Within 0.5 s, the Select coroutine has loaded the StageSelect level.
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("StageSelect", Application.loadedLevelName);
	}

	[Fact]
	public void Answer_checker_compares_the_player_answer_with_the_given_answer()
	{
		// The instance's answer {1} differs from the answer passed in, and the checks below follow
		// the passed array.
		Make<EscapeGameMethod>("EscapeGameMethod").answer = new object[] { 1 };
		var answer = new object[] { 3, "a" };
		Assert.True(EscapeGameMethod.AnswerChecker(answer, 3, "a"));
		Assert.False(EscapeGameMethod.AnswerChecker(answer, 3, "b"));
		// Fewer values than the answer holds give false.
		Assert.False(EscapeGameMethod.AnswerChecker(answer, 3));
	}

	[Fact]
	public void Vector_and_color_setters_change_the_callers_value()
	{
		var v = new Vector3(1f, 2f, 3f);
		// SetX and SetY change v itself, not a copy.
		v.SetX(5f);
		v.SetY(6f);
		Assert.Equal(new Vector3(5f, 6f, 3f), v);
		var c = new Color(0.1f, 0.2f, 0.3f, 1f);
		// SetColor with one number sets only alpha. With a Color, it replaces all four channels.
		c.SetColor(0.5f);
		Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.5f), c);
		c.SetColor(Color.white);
		Assert.Equal(Color.white, c);
	}

	[Fact]
	public void Disabling_a_tk2d_sprite_turns_off_its_2d_collider_and_items_are_found_by_name()
	{
		var sprite = Make<tk2dSprite>("Sprite");
		var hit = sprite.gameObject.AddComponent<BoxCollider2D>();
		// InVailCollider turns off the BoxCollider2D on the sprite's object.
		sprite.InVailCollider();
		Assert.False(hit.enabled);
		var items = new List<GameObject> { new GameObject("itemKey"), new GameObject("itemLeter") };
		// The item named itemLeter is returned as the same object that is in the list.
		Assert.Same(items[1], EscapeGame.GetContainItem(items, "itemLeter"));
	}
}
