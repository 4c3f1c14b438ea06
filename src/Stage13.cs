/*
 * Runs a stage where a keypad answer unlocks a wash-stand door that reveals the letter, alongside
 * a stamp puzzle. The stamp and the ink are picked up by tapping them. A second tap on the ink
 * while the plain stamp item is selected merges the two into an inked stamp item. That item is
 * then pressed on SetStamp targets, and a press counter retires it at five. Progress bits are only
 * ever set, and taking the letter grants item 0 and calls StageClear once.
 */
using UnityEngine;
using System.Collections;
using System;
using EscapeGameData;

/// <summary>
/// ステージ１３の制御
/// </summary>
public class Stage13 : GameManager 
{
	[Flags]
	private enum StageFlag
	{
		none			= 0,
		isMatchTenkey	= 1 << 0,
		isGetStamp		= 1 << 1,
		isGetInk		= 1 << 2,
		isSetInk		= 1 << 3
	}
	[SerializeField]
	private ItemZoomPoint bgLetter;
	[SerializeField]
	private ZoomPoint bgTenkey;
	/// <summary>
	/// Bits build up with |= and are never cleared in this class.
	/// </summary>
	private StageFlag flag;
	[SerializeField]
	private SpriteRenderer[] stampMark;
	/// <summary>
	/// スタンプ個数を計算
	/// </summary>
	private int stampCount;
	private bool isGetLetter; // レターを得たか

    protected override void StagePerStart()
    {
        Singleton<EscapeGameData.EscapeGame>.Instance.GameManager = this;
        Invoke("SetStartSerif", 0.2f);
    }

    /// <summary>
    /// ステージ１３のシリフを格納
    /// </summary>
    private void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        // Only one table entry here: key 8 paired with ShowChooseWindow.
        int[] key = { 8 };
        Action[] action = { ShowChooseWindow };
        eventDictionary.AddTable(key, action);
        Character.ShowShiho();
        SetConversaion(StageConversation, SerifCounter, ShowChooseWindow);
        Character.afterHideSerifDelegate += HideSiho;
    }

    /// <summary>
    /// 選択ウィンドウを表示する
    /// </summary>
    private void ShowChooseWindow()
    {
        UiManager.ShowChooseWindow();
    }

    /// <summary>
    /// タッチイベント,ヒットしてきたオブジェクトを判定する
    /// </summary>
    /// <param name="_hit">touchエフェクト用のtransform</param>
    protected override void TouchAction(Transform _hit)
    {
        if (_hit.name == "ItemLeter")
        {
            GetLetter();
        }
        else if (_hit.name == "StampOff")
        {
            GetStamp();
        }
        else if (_hit.name == "Ink")
        {
            TapInkActionByPhase();
        }
        else if (_hit.name.Contains("SetStamp"))
        {
            StampOn(_hit);
        }
    }

    /// <summary>
    /// 正解の結果を受け取る
    /// </summary>
    /// <param name="_result">正解かどうか</param>
    public override void GetAnswerWithTenkey(bool _result)
    {
        if (_result)
        {
            MatchPattern();
        }
        else
        {
            StartCoroutine("UnMatcTenkey");
        }
    }

    /// <summary>
    /// パスワードを一致させる
    /// </summary>
    private void MatchPattern()
    {
        bgTenkey.InVailCollider();
        LoadSetCommonShortSerif(18);
        flag |= StageFlag.isMatchTenkey;
    }

    protected override IEnumerator UnMatcTenkey()
    {
        commonIterator = base.UnMatcTenkey();
        yield return StartCoroutine(commonIterator);
        Singleton<EscapeGameData.EscapeGame>.Instance.EndResetCoroutine(commonIterator);
    }

    /// <summary>
    /// ドアを開け閉めする
    /// </summary>    
    protected override void OpenCloseWashStandDoor()
    {
        // Before the keypad match the base toggle never runs.
        if (!flag.HasFlag(StageFlag.isMatchTenkey))
        {
            return;
        }

        base.OpenCloseWashStandDoor();

        // Read after the base call because the door state is set there: when open, bgLetter is
        // shown; when closed, it is hidden.
        if (isOpenWashDoor)
        {
            bgLetter.SetActive(true);
        }
        else
        {
            bgLetter.SetActive(false);
        }
    }

    /// <summary>
    /// スタンプを押す
    /// </summary>
    /// <param name="_hit">ヒットしてきたtransform</param>
    private void StampOn(Transform _hit)
    {
        // Needs the inked item st13itemStamp1, which exists only after SetInk changes the plain
        // stamp's state; the plain stamp does nothing here.
        bool isUseStamp = ItemManager.UseItemCheck("st13itemStamp1", false);
        if (!isUseStamp)
        {
            return;
        }
        // The name must be SetStamp followed only by digits, within stampMark's range. For
        // example, SetStamp3 becomes "3" and then stampMark[3]; any other suffix makes int.Parse
        // throw.
        int stampIndex = int.Parse(_hit.name.Replace("SetStamp", string.Empty));
        stampMark[stampIndex].Show();
        stampMark[stampIndex].InVailCollider();
        stampCount++;
        // Exactly the fifth accepted press disables the stamp item view; since each mark gets
        // InVailCollider, reaching five takes five separate targets.
        if (stampCount == 5)
        {
            ItemManager.UseItemViewDisable("st13itemStamp1");
        }
    }

    /// <summary>
    /// フェーズに応じてインクタッチイベントを処理
    /// </summary>
    private void TapInkActionByPhase()
    {
        // The first ink tap takes the ink; later taps try to ink the stamp.
        bool hasInk = flag.HasFlag(StageFlag.isGetInk);
        if (hasInk)
        {
            SetInk();
        }
        else if (!hasInk)
        {
            GetInk();
        }
    }

    /// <summary>
    /// スタンプにインクをセットする
    /// </summary>
    private void SetInk()
    {
        // The ink tap needs st13itemStamp0 selected; otherwise it returns with nothing changed.
        bool isUseInk = ItemManager.UseItemCheck("st13itemStamp0", false);
        if (!isUseInk)
        {
            return;
        }
        // Both source item views are disabled, and item 3 is granted with sound off and
        // ScreenUp.On. ChangeItemState then turns stamp0 into stamp1, the item StampOn requires.
        ItemManager.UseItemViewDisable("st13itemStamp0");
        ItemManager.UseItemViewDisable("st13itemInk");
        ItemManager.ItemGet(3, SoundSwitch.OFF, ItemManager.ScreenUp.On);
        ItemManager.ChangeItemState("st13itemStamp0", "st13itemStamp1");
        flag |= StageFlag.isSetInk;
    }

    /// <summary>
    /// インクを獲得する
    /// </summary>
    private void GetInk()
    {
        if (flag.HasFlag(StageFlag.isGetInk))
        {
            return;
        }

        ItemManager.ItemGet(1, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        flag |= StageFlag.isGetInk;
    }

    /// <summary>
    /// スタンプを獲得する
    /// </summary>
    private void GetStamp()
    {
        if (flag.HasFlag(StageFlag.isGetStamp))
        {
            return;
        }
        ItemManager.ItemGet(2, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        flag |= StageFlag.isGetStamp;
    }

    /// <summary>
    /// "レター"獲得
    /// </summary>
    private void GetLetter()
    {
        if (isGetLetter)
        {
            return;
        }
        ItemManager.ItemGet(0, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        StageClear();
        isGetLetter = true;
    }

    protected override void PatternTenkeySerif()
    {
        if (flag.HasFlag(StageFlag.isMatchTenkey))
        {
            LoadSetCommonShortSerif(18);
        }
        else
        {
            base.PatternTenkeySerif();
        }
    }
}
