/*
 * Runs a stage where a keypad answer unlocks the item box and a flower is moved from its pot to a
 * set point. Tapping ItemToiFlower grants item 1 and hides the flower drawn on the pot. Tapping
 * SetToiFlower with the flower item selected spends it, shows the placed flowers and fades in two
 * hint marks. Progress bits are only ever set, and the serif overrides read them to give the
 * after-step lines. The letter grants item 0 and calls StageClear once.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// ステージ１４の制御を行う
/// </summary>
public class Stage14 : GameManager 
{
	[Flags]
	private enum StageFlag
	{
		none				= 0,
		isMatchTenkey		= 1 << 0,
		isGetToiFlower		= 1 << 1,
		isSetToiFlower		= 1 << 2
	}
	[SerializeField]
	private ItemZoomPoint bgLetter;
	[SerializeField]
	private ZoomPoint bgTenkey;
	/// <summary>
	/// Deactivated in GetToiFlower once the flower item is granted.
	/// </summary>
	[SerializeField]
	private SpriteRenderer bgToiFlowerOnPot;
	/// <summary>
	/// Shown in SetToiFlower using indices bounded by hintMark's length.
	/// </summary>
	[SerializeField]
	private SpriteRenderer[] setToiFlower;
	[SerializeField]
	private SpriteRenderer[] hintMark;
	private StageFlag flag;
	private bool isGetLetter;
    protected override void StagePerStart()
    {
        Singleton<EscapeGameData.EscapeGame>.Instance.GameManager = this;
        Invoke("SetStartSerif", 0.2f);
    }

    /// <summary>
    /// ステージ１４のシリフを維持する
    /// </summary>
    private void SetStartSerif()
    {
        LoadStageConversationSerif(0);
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
        else if (_hit.name == "ItemToiFlower")
        {
            GetToiFlower();
        }
        else if (_hit.name == "SetToiFlower")
        {
            SetToiFlower();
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
            MatchWord();
        }
        else
        {
            StartCoroutine("UnMatcTenkey");
        }
    }

    /// <summary>
    /// 言葉を一致させる
    /// </summary>
    private void MatchWord()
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
    /// トゥイの花をセットする
    /// </summary>
    private void SetToiFlower()
    {
        // Runs at most once, because the bit is set only at the end, after the item is spent.
        if (flag.HasFlag(StageFlag.isSetToiFlower))
        {
            return;
        }

        // If UseItemCheck rejects the flower for this tap, nothing changes and the bit stays
        // clear, so a later tap can retry.
        bool isUseFlower = ItemManager.UseItemCheck("st14itemFlower", false);
        if (!isUseFlower)
        {
            return;
        }
        ItemManager.UseItemViewDisable("st14itemFlower");
        // The loop bound comes from hintMark.Length, so setToiFlower needs at least as many
        // entries as hintMark.
        for (int i = 0; i < hintMark.Length; i++)
        {
            setToiFlower[i].Show();
        }
        FadeInHintMark();
        LoadSetStageShortSerif(7);
        flag |= StageFlag.isSetToiFlower;
    }

    /// <summary>
    /// ヒントマークをフェードインさせる
    /// </summary>
    private void FadeInHintMark()
    {
        // The array is used only for its length, so exactly hintMark[0] and hintMark[1] are faded,
        // each by its own coroutine started without waiting. hintMark therefore needs at least two
        // entries.
        IEnumerator[] fades = new IEnumerator[2];
        for (int k = 0; k < fades.Length; k++)
        {
            // Each pass overwrites commonIterator. The callback reads that field when its fade
            // completes and passes the value it holds then to EndResetCoroutine.
            commonIterator = MyEffect.AlphaFade(hintMark[k], 0.8f, 255, 
                () =>
                {
                    Singleton<EscapeGameData.EscapeGame>.Instance.EndResetCoroutine(commonIterator);
                }
                                          );
            StartCoroutine(commonIterator);
        }
    }

    /// <summary>
    /// トゥイの花を獲得する
    /// </summary>
    private void GetToiFlower()
    {
        if (flag.HasFlag(StageFlag.isGetToiFlower))
        {
            return;
        }
        // Grants item index 1; the letter uses index 0.
        flag |= StageFlag.isGetToiFlower;
        ItemManager.ItemGet(1, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        bgToiFlowerOnPot.SetActive(false);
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
        }else
        {
            LoadSetCommonShortSerif(26);
        }
    }

    protected override void St14ToiFlowerSerif()
    {
        if (flag.HasFlag(StageFlag.isGetToiFlower))
        {
            LoadSetStageShortSerif(8);
        }
        else
        {
            base.St14ToiFlowerSerif();
        }
    }

    protected override void St14ToiPotSerif()
    {
        if (flag.HasFlag(StageFlag.isSetToiFlower))
        {
            LoadSetStageShortSerif(7);
        }
        else
        {
            base.St14ToiPotSerif();
        }
    }

    protected override void ItemBoxSerif()
    {
        // Checked in order: open gives 16, matched but closed gives 21, and otherwise the base
        // line.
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
