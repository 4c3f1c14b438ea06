// The shared mechanics every stage rests on, played in a stage scene (StageScene) by taps and frames.
using System.Linq;
using GameTextData;
using UnityEngine;
using Xunit;

public class StageMechanicsTests : GameTest
{
	/// <summary>
	/// Shortcuts into the dialogue data of the loaded stage. Common reads entry i of the shared
	/// short lines.
	/// </summary>
	static SerifData D(StageScene s) { return s.Character.GameData.SerifData; }
	static string Common(StageScene s, int i) { return D(s).CommomSerif.ShortTextData[i].Serif; }

	// What the words window shows once the line has been revealed.
	static string Read(StageScene s) { EngineHost.RunSeconds(2f); return s.WordsText.text; }
	/// <summary>
	/// A button counts as shown when its GameObject is active.
	/// </summary>
	static bool On(UIEventTrigger b) { return b.gameObject.activeSelf; }

	[Fact]
	public void OpeningTalkAdvancesOnTapAndOpensTheChoiceAtTheEventLine()
	{
		var s = StageScene.Start(1);
		var talk = D(s).PerStageSerif[0].Conversation[0].longText;
		Assert.True(s.Talking && s.Words.activeSelf && s.Shiho.gameObject.activeSelf);
		Assert.False(On(s.LeftArrow));
		// Right after start the first line is still being written, so the label does not yet hold
		// all of it.
		Assert.NotEqual(talk[0].Serif, s.WordsText.text);
		s.Advance();
		Assert.Equal(talk[0].Serif, s.WordsText.text);
		s.Advance();
		s.Advance();
		Assert.Equal(talk[1].Serif, s.WordsText.text);
		s.AdvanceToChoice();
		Assert.Equal(talk[23].Serif, Read(s));
		Assert.Equal(D(s).ChooseWord[0].Text, new[] { s.ChooseButtons[0], s.ChooseButtons[1] }.Select(b => b.GetComponentInChildren<UILabel>().text));
		// an empty line set while a line is still being written stays empty
		s.Character.SetText(talk[1].Serif);
		EngineHost.RunFrames(2);
		s.Character.SetText(string.Empty);
		EngineHost.RunFrames(2);
		Assert.Equal("", s.WordsText.text);
		AssertNoErrors();
	}

	[Fact]
	public void RightAnswerPlaysTheHeartTrueReactionAndSavesTheLoveChoice()
	{
		var s = StageScene.Start(1);
		s.AdvanceToChoice();
		// Picking the right answer closes the choice and plays the heart animation.
		s.Press(s.ChooseButtons[s.RightAnswer]);
		Assert.False(s.Choosing);
		Assert.True(s.Heart.GetComponent<Animation>().isPlaying);
		EngineHost.RunSeconds(1.6f);
		Assert.Equal(D(s).Reaction[0].TrueText[0].Serif, Read(s));
		// The love choice is saved under the zero-based stage index (stage 1 gives
		// loveryChoose_0). The pressed button is saved under "pushchooseBtn_", the stage number
		// and the button index.
		Assert.Equal("true", PlayerPrefs.GetString("loveryChoose_0", ""));
		Assert.Equal("pushed", PlayerPrefs.GetString("pushchooseBtn_1_" + s.RightAnswer, ""));
		s.FinishTalk();
		// Finishing the talk hides the words window and Shiho and brings back both room arrows.
		Assert.False(s.Talking || s.Words.activeSelf || s.Shiho.gameObject.activeSelf);
		Assert.True(On(s.LeftArrow) && On(s.RightArrow));
		AssertNoErrors();
	}

	[Fact]
	public void OtherAnswerInsertsTheBadReactionAndThePressedButtonIsGreyedNextTime()
	{
		var s = StageScene.Start(1);
		// There are two choices, so 1 - RightAnswer is the other one (0 becomes 1, 1 becomes 0).
		int wrong = 1 - s.RightAnswer;
		s.AdvanceToChoice();
		s.Press(s.ChooseButtons[wrong]);
		Assert.False(s.Heart.GetComponent<Animation>().isPlaying);
		Assert.Equal(D(s).Reaction[0].BadText[0].Serif, Read(s));
		Assert.Equal("", PlayerPrefs.GetString("loveryChoose_0", ""));
		s.FinishTalk();
		AssertNoErrors();

		// A restart reads the saved pressed button and dims it to alpha 0.8, while the unpressed
		// right answer stays at 1.
		s = StageScene.Start(1);
		Assert.Equal(0.8f, s.ChooseSprites[wrong].color.a, 3);
		Assert.Equal(1f, s.ChooseSprites[s.RightAnswer].color.a, 3);
	}

	[Fact]
	public void ArrowsWalkEightRoomsAndWrap()
	{
		var s = StageScene.Start(1);
		s.PlayOpeningTalk(true);
		Assert.Equal("リビング", s.Location.text);
		// Left from room 0 wraps to room 7. The current room is the one moved to local position
		// zero.
		s.Press(s.LeftArrow);
		Assert.Equal(7, s.Room.RoomNo);
		Assert.Equal("浴室", s.Location.text);
		Assert.Equal(Vector3.zero, s.Rooms[7].localPosition);
		Assert.NotEqual(Vector3.zero, s.Rooms[0].localPosition);
		s.Press(s.RightArrow);
		Assert.Equal(0, s.Room.RoomNo);
		// Seven rights from room 0 reach room 7, and one more wraps back to room 0.
		for (int i = 1; i < 8; i++) s.Press(s.RightArrow);
		Assert.Equal("浴室", s.Location.text);
		s.Press(s.RightArrow);
		Assert.Equal("リビング", s.Location.text);
		Assert.Equal(Vector3.zero, s.Rooms[0].localPosition);
		AssertNoErrors();
	}

	[Fact]
	public void ZoomShowsTheViewWithItsRemarkAndStackedZoomsReturn()
	{
		ZoomPoint bgBox = null, bgShelf = null;
		GameObject shelf = null;
		var s = StageScene.Start(1, sc =>
		{
			// BG_Deep1 sits under the shelf view, and each BG_DeepN after it sits under
			// UpDeep(N-1). Tapping them stacks zooms down to UpDeep3.
			bgBox = sc.ZoomPoint(0, "BG_ItemBox");
			shelf = sc.ZoomUp("UpShelf");
			bgShelf = Make<ZoomPoint>("BG_Shelf", sc.UpItemBox.transform);
			for (int n = 1; n <= 3; n++) Make<ZoomPoint>("BG_Deep" + n, (n == 1 ? shelf : sc.ZoomUp("UpDeep" + (n - 1))).transform);
			sc.ZoomUp("UpDeep3");
			sc.Item(0, 1, "itemKey");
			sc.ItemUp("itemKey");
		});
		s.PlayOpeningTalk(true);
		// The item box view's resting position is saved, so the last close can be checked to put
		// it back.
		Vector3 home = s.UpItemBox.transform.localPosition;
		s.Tap(bgBox.gameObject);
		Assert.True(StageScene.IsUp(s.UpItemBox));
		Assert.Equal(Common(s, 15), Read(s));
		Assert.True(On(s.ZoomClose));
		// Room arrows are hidden while any zoom is up.
		Assert.False(On(s.LeftArrow) || On(s.RightArrow));
		s.Tap(bgShelf.gameObject);
		// A zoom opened from inside a zoom replaces the visible view. Close then returns to the
		// view it was opened from.
		Assert.True(StageScene.IsUp(shelf));
		Assert.False(StageScene.IsUp(s.UpItemBox));
		s.Press(s.ZoomClose);
		Assert.True(StageScene.IsUp(s.UpItemBox));
		Assert.False(StageScene.IsUp(shelf));
		Assert.True(On(s.ZoomClose));
		Read(s);
		// five stacked zooms, an item zoom closed on the fifth, then each close returns one level
		s.Items.ItemGet(1);
		s.Tap(bgShelf.gameObject);
		for (int n = 1; n <= 3; n++) s.Tap(EngineHost.FindAny("BG_Deep" + n));
		// The first press selects the item and the second zooms it.
		s.Press(s.ItemBoxes[0]);
		s.Press(s.ItemBoxes[0]);
		s.Press(s.ItemClose);
		Assert.True(StageScene.IsUp(EngineHost.FindAny("UpDeep3")));
		for (int n = 3; n >= 1; n--)
		{
			s.Press(s.ZoomClose);
			Assert.True(StageScene.IsUp(n == 1 ? shelf : EngineHost.FindAny("UpDeep" + (n - 1))));
		}
		s.Press(s.ZoomClose);
		Assert.True(StageScene.IsUp(s.UpItemBox));
		Read(s);
		s.Press(s.ZoomClose);
		// Closing the outermost zoom puts the item box view back at its saved position and hides
		// ZoomClose and the words window.
		Assert.Equal(home, s.UpItemBox.transform.localPosition);
		Assert.False(On(s.ZoomClose) || s.Words.activeSelf);
		Assert.True(On(s.LeftArrow));
		AssertNoErrors();
	}

	[Fact]
	public void ItemIsPickedSelectedZoomedAndUsedOnTheItemBox()
	{
		GameObject key = null, keyView = null;
		SpriteRenderer keySprite = null;
		ZoomPoint bgBox = null;
		var s = StageScene.Start(3, sc =>
		{
			key = sc.RoomObject(0, "ItemKey");
			keySprite = sc.Item(0, 1, "itemKey");
			keyView = sc.ItemUp("itemKey");
			bgBox = sc.ZoomPoint(0, "BG_ItemBox");
		});
		s.PlayOpeningTalk(true);
		s.Tap(key);
		// The picked item fills slot 0, and its sprite in the room is hidden.
		Assert.True(s.OwnItems[0].enabled);
		Assert.Equal("itemKey", s.OwnItems[0].spriteName);
		Assert.False(keySprite.enabled);
		// The first press selects the slot. A second press on the selected slot zooms the item and
		// keeps it selected.
		s.Press(s.ItemBoxes[0]);
		Assert.Equal("アイテムBOX_on", s.OwnItemBoxes[0].spriteName);
		s.Press(s.ItemBoxes[0]);
		Assert.True(StageScene.IsUp(keyView));
		Assert.Equal("アイテムBOX_on", s.OwnItemBoxes[0].spriteName);
		Assert.Equal(Common(s, 17), Read(s));
		Assert.True(On(s.ItemClose));
		// A third press closes the item zoom and clears the selection.
		s.Press(s.ItemBoxes[0]);
		Assert.False(StageScene.IsUp(keyView) || On(s.ItemClose));
		Assert.Equal("アイテムBOX_off", s.OwnItemBoxes[0].spriteName);

		s.Press(s.ItemBoxes[0]);
		Assert.Equal("アイテムBOX_on", s.OwnItemBoxes[0].spriteName);
		s.Tap(bgBox.gameObject);
		Assert.Equal(Common(s, 15), Read(s));
		s.Tap(s.ItemBoxClose);
		Assert.False(s.OwnItems[0].enabled);
		Assert.Equal("", s.Items.ItemName[0]);
		Assert.False(s.ItemBoxClose.activeSelf);
		Assert.True(s.ItemBoxOpen.activeSelf);
		Assert.Equal(Common(s, 16), Read(s));
		AssertNoErrors();
	}

	[Fact]
	public void FourSlotsFillInOrderTheFirstFreeIsReusedAndAFullBarTakesNoMore()
	{
		var s = StageScene.Start(1, sc => { for (int n = 1; n <= 6; n++) sc.Item(1, n, "item" + n); });
		s.PlayOpeningTalk(true);
		// Only four slots exist, so the fifth ItemGet is ignored and the bar reports full.
		for (int n = 1; n <= 5; n++) s.Items.ItemGet(n);
		Assert.Equal(new[] { "item1", "item2", "item3", "item4" }, s.OwnItems.Select(o => o.spriteName));
		Assert.Equal(new[] { "item1", "item2", "item3", "item4" }, s.Items.ItemName);
		Assert.True(s.Items.isMaxItemStrage());
		s.Items.UseItemViewDisable("item2");
		Assert.False(s.OwnItems[1].enabled);
		// Freeing slot 1 makes it the first free slot, so item6 lands there.
		s.Items.ItemGet(6);
		Assert.Equal("item6", s.Items.ItemName[1]);
		Assert.True(s.OwnItems[1].enabled);
		// with two slots freed, both new items take the first free slot at the slot's size
		s.Items.UseItemViewDisable("item1");
		s.Items.UseItemViewDisable("item3");
		s.Items.ItemGet(5);
		// With slots 0 and 2 free, item5 takes slot 0 and then item1 takes slot 2.
		s.Items.ItemGet(1);
		Assert.Equal(new[] { "item5", "item6", "item1", "item4" }, s.Items.ItemName);
		Assert.Equal(s.OwnItems[0].width, s.OwnItems[2].width);
		AssertNoErrors();
	}

	[Fact]
	public void RoomRemarksAndShihosLinesShowAndClose()
	{
		string[] places = { "Kitchen", "HallDoor", "WashStand", "RoomBed", "RoomSofa", "Toilet", "RoomBath" };
		GameObject shiho = null;
		var s = StageScene.Start(1, sc =>
		{
			foreach (string p in places) sc.SerifPoint(2, "Serif_" + p);
			shiho = sc.RoomObject(2, "Character_Shiho");
		});
		s.PlayOpeningTalk(true);
		for (int i = 0; i < places.Length; i++)
		{
			s.Tap(s.Rooms[2].Find("Serif_" + places[i]).gameObject);
			Assert.Contains(Read(s), new[] { Common(s, 2 * i), Common(s, 2 * i + 1) });
			Assert.True(s.Words.activeSelf && On(s.WordsClose));
			Assert.False(On(s.LeftArrow));
			s.Press(s.WordsClose);
			Assert.False(s.Words.activeSelf);
			Assert.True(On(s.LeftArrow));
		}
		s.Tap(shiho);
		// Tapping Shiho shows one of the first three lines of CharacterSerif[0].
		Assert.Contains(Read(s), D(s).CharacterSerif[0].ShortTextData.Take(3).Select(t => t.Serif));
		AssertNoErrors();
	}

	[Fact]
	public void MenuShowsTheRectangleAndAnInterstitialByRateAndCloseRestoresTheButtons()
	{
		foreach (int rate in new[] { 0, 100 })
		{
			PlayerPrefs.SetInt("inter_rate_menu", rate);
			var s = StageScene.Start(1);
			s.PlayOpeningTalk(true);
			var rect = EngineHost.Objects.Select(g => g.GetComponent<NendUnityPlugin.AD.NendAdBanner>()).First(b => b != null && b.name.StartsWith("NendAdRectangle"));
			s.Press(s.MenuButton);
			Assert.True(s.Menu.activeSelf && rect.IsShown);
			// With rate 0 no interstitial is shown, and with rate 100 one is; integer division
			// 0/100 and 100/100 gives those counts.
			Assert.Equal(rate / 100, NendUnityPlugin.AD.NendAdInterstitial.Instance.ShowCount);
			// While the menu is open the room arrows are hidden and the menu button's collider is
			// off.
			Assert.False(On(s.LeftArrow) || s.MenuButton.collider.enabled);
			s.Press(s.MenuClose);
			// Closing takes effect after a short wait. Only then are the rectangle hidden and the
			// arrows and button restored.
			EngineHost.RunSeconds(0.3f);
			Assert.False(s.Menu.activeSelf || rect.IsShown);
			Assert.True(On(s.LeftArrow) && s.MenuButton.collider.enabled);
			AssertNoErrors();
		}
	}

	[Fact]
	public void HintViewLoadsTheStagesHintAndShowsAndHides()
	{
		var s = StageScene.Start(7);
		var web = s.HintView.GetComponent<WebViewObject>();
		// The hint page URL carries the OS, the stage number (7 here) and the ad setting.
		Assert.Equal(ServerExamination.BaseURL + "hint.php?os=android&stage=7&adenable=adon", web.Url);
		Assert.False(s.Hint.activeSelf);
		s.Press(s.MenuButton);
		s.Press(s.HintButton);
		Assert.True(s.Hint.activeSelf && web.Visibility);
		s.Press(s.HintClose);
		Assert.False(s.Hint.activeSelf || web.Visibility);
		AssertNoErrors();
	}

	[Fact]
	public void WithoutAnAdManagerTheTalkMenuHintAndClearStillWork()
	{
		GameObject letter = null;
		// The ad manager is destroyed before the stage starts. The hint, menu and clear must still
		// work without it.
		var s = StageScene.Start(1, sc => { Object.Destroy(sc.Ads.gameObject); letter = sc.RoomObject(0, "ItemLeter"); sc.Item(0, 0, "itemLeter"); });
		s.PlayOpeningTalk(true);
		s.Press(s.MenuButton);
		s.Press(s.HintButton);
		Assert.True(s.Hint.activeSelf && s.UI.isViewHint);
		s.Press(s.HintClose);
		Assert.False(s.Hint.activeSelf || s.UI.isViewHint);
		s.Press(s.MenuClose);
		EngineHost.RunSeconds(0.3f);
		s.Tap(letter);
		EngineHost.RunFrames(2);
		Assert.True(s.Joint.activeSelf);
		AssertNoErrors();
	}

	/// <summary>
	/// Places a letter in room 0 backed by item entry 0, skips the talk with the right answer and
	/// taps the letter. Two frames then let the clear run.
	/// </summary>
	static StageScene ClearStage1()
	{
		GameObject letter = null;
		var s = StageScene.Start(1, sc => { letter = sc.RoomObject(0, "ItemLeter"); sc.Item(0, 0, "itemLeter"); });
		s.PlayOpeningTalk(true);
		s.Tap(letter);
		EngineHost.RunFrames(2);
		return s;
	}

	[Fact]
	public void PopupClearSavesPostsTheLogAndShowsTheJoint()
	{
		LogServer.Start();
		var s = ClearStage1();
		// The picked letter stays in slot 0 after the clear.
		Assert.Equal("itemLeter", s.Items.ItemName[0]);
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage1", ""));
		Assert.True(s.Joint.activeSelf);
		// The clear posts a log entry carrying stage number "1".
		AssertClearLog("1");
		EngineHost.RunFrames(3);
		AssertNoErrors();
	}

	[Fact]
	public void FadeClearShowsTheClearButtonsAndSavesWhenPressed()
	{
		PlayerPrefs.SetString("show_joint_type", "fade");
		var s = ClearStage1();
		// With the fade joint type the clear is not saved at once, and the joint stays hidden.
		Assert.Equal("", PlayerPrefs.GetString("ClearStage1", ""));
		Assert.False(s.Joint.activeSelf);
		EngineHost.RunSeconds(1.1f);
		// After about a second the second clear button has faded fully in and is clickable.
		// Pressing it saves the clear and shows the joint.
		Assert.Equal(1f, s.ClearButtons[1].GetComponent<UI2DSprite>().alpha, 2);
		Assert.True(s.ClearButtons[1].collider.enabled);
		s.Press(s.ClearButtons[1]);
		EngineHost.RunSeconds(1f);
		Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage1", ""));
		Assert.True(s.Joint.activeSelf);
		Assert.False(On(s.ClearButtons[0]) || On(s.ClearButtons[1]));
		AssertNoErrors();
	}

	[Fact]
	public void JointButtonsGoToNextRetryHomeAndSelect()
	{
		// Each row pairs a joint button with the scene it must load. Stage 1's Next goes to "st2"
		// and Retry reloads "st1".
		foreach (var (button, scene) in new (System.Func<StageScene, UIEventTrigger>, string)[] {
			(x => x.Next, "st2"), (x => x.Retry, "st1"), (x => x.Home, "Title"), (x => x.Select, "StageSelect") })
		{
			var s = ClearStage1();
			s.Press(button(s));
			EngineHost.RunSeconds(1f);
			Assert.Equal(scene, EngineHost.LastLoadRequest);
			AssertNoErrors();
		}
	}

	[Fact]
	public void TapsReachTheStageThroughPlayerAction()
	{
		GameObject shiho = null, ui = null;
		var s = StageScene.Start(1, sc =>
		{
			shiho = sc.RoomObject(0, "Character_Shiho");
			// A UI sprite named like Shiho but holding only a 2D collider is added. Tapping it
			// must not open the words window, while the room's Shiho does.
			ui = Make<UISprite>("Character_Shiho2D", sc.UIRoot).gameObject;
			ui.AddComponent<BoxCollider2D>();
		});
		s.PlayOpeningTalk(true);
		s.Tap(ui);
		Assert.False(s.Words.activeSelf);
		s.Tap(shiho);
		Assert.True(s.Words.activeSelf);
		AssertNoErrors();
	}
}
