/*
 * Runs a stage where a keypad answer unlocks the item box and two slippers combine into one item.
 * Each slipper is picked up on its first tap, the left as item 1 and the right as item 2. A later
 * tap on either slipper, once both are held, combines them only if the other slipper's item is
 * selected. Combining disables both views, grants item 3 and calls ZoomItemAction on
 * st16itemSlipper. Progress bits are only ever set, and the letter grants item 0 and calls
 * StageClear once.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// ステージ１６の制御
/// </summary>
public class Stage16 : GameManager 
{
	[Flags]
	private enum StageFlag
	{
		none				= 0,
		isMatchTenkey		= 1 << 0,
		isGetSlipperLeft	= 1 << 1,
		isGetSlipperRight 	= 1 << 2
	}
	[SerializeField]
	private ItemZoomPoint bgLetter;
	[SerializeField]
	private ZoomPoint bgTenkey;
	/// <summary>
	/// Bits build up with |= and are never cleared in this class.
	/// </summary>
	private StageFlag flag;
	private bool isGetLetter;

	protected override void StagePerStart()
    {
        Singleton<EscapeGameData.EscapeGame>.Instance.GameManager = this;
        Invoke("SetStartSerif", 0.2f);
    }

    /// <summary>
    /// ステージ１６のシリフを格納
    /// </summary>
    private void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        // Only one table entry here: key 33 paired with ShowChooseWindow.
        int[] key = { 33 };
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
        // Names are compared exactly; a renamed slipper object matches no branch.
        if (_hit.name == "ItemLeter")
        {
            GetLetter();
        }else if (_hit.name == "ItemSlipperLeft")
        {
            TapActionPerPhaseSlipperLeft();
        }else if (_hit.name == "ItemSlipperRight")
        {
            TapActionPerPhaseSlipperRight();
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
        // Calls InVailCollider on the keypad zoom point, then sets the bit that OpenItemBox,
        // TenkeySerif and ItemBoxSerif check.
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
    /// アイテムボックスを開ける
    /// </summary>    
    protected override void OpenItemBox()
    {
        // Before the keypad match the base call is skipped and the tap does nothing.
        if (!flag.HasFlag(StageFlag.isMatchTenkey))
        {
            return;
        }

        base.OpenItemBox();
    }

    /// <summary>
    /// 左スリッパに対してタッチイベント処理
    /// </summary>
    private void TapActionPerPhaseSlipperLeft()
    {
        // The first tap on the left slipper takes it; later taps try to combine.
        bool hasSlipperLeft = flag.HasFlag(StageFlag.isGetSlipperLeft);
        if (hasSlipperLeft)
        {
            CombinationSlipperLeft();
        }
        else
        {
            GetSlipperLeft();
        }
    }

    /// <summary>
    /// 左スリッパを獲得する
    /// </summary>
    private void GetSlipperLeft()
    {
        if (flag.HasFlag(StageFlag.isGetSlipperLeft))
        {
            return;
        }
        // Grants item index 1; the right slipper uses 2 and the combined slipper 3.
        ItemManager.ItemGet(1, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        flag |= StageFlag.isGetSlipperLeft;
    }


    /// <summary>
    /// 右スリッパに対してタッチイベント処理
    /// </summary>
    private void TapActionPerPhaseSlipperRight()
    {
        bool isHasSlipperRight = flag.HasFlag(StageFlag.isGetSlipperRight);
        if (isHasSlipperRight)
        {
            CombinationSlipperRight();
        }
        else
        {
            GetSlipperRight();
        }
    }

    /// <summary>
    /// 左スリッパを使い、ズームスリッパを獲得する
    /// </summary>
    private void CombinationSlipperLeft()
    {
        // HasFlag with two ORed bits is true only when both are set. Left is 2 and right is 4, so
        // the mask is 6; with flag 3 (keypad and left only), 3 & 6 = 2, which is not 6, so this
        // returns.
        bool hasSlipper = flag.HasFlag(StageFlag.isGetSlipperLeft |
                                         StageFlag.isGetSlipperRight);

        if (!hasSlipper)
        {
            return;
        }

        // Tapping the left slipper in the scene needs the right slipper item selected;
        // CombinationSlipperRight mirrors this with the left item.
        bool useSlipper = ItemManager.UseItemCheck("st16itemSlipperRight", false);
        if (useSlipper)
        {
            // Both item views are disabled before item 3 is granted, then ZoomItemAction shows the
            // combined slipper with sound on.
            DisableItemSlipper();
            ItemManager.ItemGet(3, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
            Room.ZoomItemAction("st16itemSlipper", EscapeGameData.SoundSwitch.ON);
        }
    }
    /// <summary>
    /// 右スリッパを使い、ズームスリッパを獲得する
    /// </summary>
    private void CombinationSlipperRight()
    {
        // Same both-held check as the left path: it needs bits 2 and 4 together.
        bool hasSlipper = flag.HasFlag(StageFlag.isGetSlipperLeft |
                                         StageFlag.isGetSlipperRight);

        if (!hasSlipper)
        {
            return;
        }
        // The mirror case: tapping the right slipper in the scene needs the left slipper item
        // selected.
        bool useSlipper = ItemManager.UseItemCheck("st16itemSlipperLeft", false);
        if (useSlipper)
        {
            DisableItemSlipper();
            ItemManager.ItemGet(3, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
            Room.ZoomItemAction("st16itemSlipper", EscapeGameData.SoundSwitch.ON);
        }
    }
    /// <summary>
    /// アイテムスリッパを使用不可にする
    /// </summary>
    private void DisableItemSlipper()
    {
        // Shared by both combination paths, so the result is the same whichever slipper is tapped.
        ItemManager.UseItemViewDisable("st16itemSlipperRight");
        ItemManager.UseItemViewDisable("st16itemSlipperLeft");
    }
    /// <summary>
    /// 右スリッパを獲得する
    /// </summary>
    private void GetSlipperRight()
    {
        if (flag.HasFlag(StageFlag.isGetSlipperRight))
        {
            return;
        }
        ItemManager.ItemGet(2, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        flag |= StageFlag.isGetSlipperRight;
    }

    /// <summary>
    /// レターを獲得する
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

    protected override void TenkeySerif()
    {
        if (flag.HasFlag(StageFlag.isMatchTenkey))
        {
            LoadSetCommonShortSerif(18);
        }
        else
        {
            LoadSetCommonShortSerif(26);
        }
    }

    protected override void ItemBoxSerif()
    {
        // Checked in order: open gives 16, matched but closed gives 21, and otherwise the base
        // line. For example, after a match with the box still shut, the result is 21.
        if (isOpenItemBox)
        {
            LoadSetCommonShortSerif(16);
        }
        else if (flag.HasFlag(StageFlag.isMatchTenkey) && !isOpenItemBox)
        {
            LoadSetCommonShortSerif(21);
        }
        else
        {
            base.ItemBoxSerif();
        }
    }
}
