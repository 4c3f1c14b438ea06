/*
 * Runs a stage where a keypad answer unlocks the wash-stand door hiding the letter, and a toaster
 * turns the bread on a dish into toasted bread. Tapping the dish grants item 1. Tapping the
 * toaster with that item selected spends it and starts the timed GrilBread coroutine between
 * EnableDefence and DisableDefece. After three seconds the bread gets VailCollider, and tapping
 * ItemBread grants item 2. Progress bits are only ever set, and the letter grants item 0 and calls
 * StageClear once.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// ステージ１５の制御
/// </summary>
public class Stage15 : GameManager  
{
	[Flags]
	private enum StageFlag
	{
		none				= 0,
		isMatchTenkey		= 1 << 0,
		isGetBreadOnDish	= 1 << 1,
		isGetGrilBread		= 1 << 2
	}
	[SerializeField]
	private ItemZoomPoint bgLetter;
	[SerializeField]
	private ZoomPoint bgTenkey;
	/// <summary>
	/// Needs two entries: SetBread hides lamp[0] and shows lamp[1], and GrilBread swaps them back.
	/// </summary>
	[SerializeField]
	private SpriteRenderer[] lamp;
	[SerializeField]
	private SpriteRenderer breadOnToaster;
	/// <summary>
	/// Activated when toasting starts and deactivated when the toasted bread is taken.
	/// </summary>
	[SerializeField]
	private SpriteRenderer bgPanToster;
	private StageFlag flag;
	private bool isGetLetter;

    protected override void StagePerStart()
    {
        Singleton<EscapeGameData.EscapeGame>.Instance.GameManager = this;
        Invoke("SetStartSerif", 0.2f);
    }


    /// <summary>
    /// ステージ１５のシリフを格納
    /// </summary>
    private void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        // Only one table entry here: key 19 paired with ShowChooseWindow.
        int[] key = { 19 };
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
        else if (_hit.name == "ItemBreadOnDish")
        {
            GetBreadOnDish();
        }
        else if (_hit.name == "ToaSter")
        {
            // The hit transform is passed on so SetBread can call InVailCollider on the toaster
            // itself.
            SetBread(_hit);
        }
        else if (_hit.name == "ItemBread")
        {
            GetGrilBread();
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
    /// GrilBreadを獲得する
    /// </summary>
    private void GetGrilBread()
    {
        // Runs at most once; it also deactivates bgPanToster, which SetBread activated.
        if (flag.HasFlag(StageFlag.isGetGrilBread))
        {
            return;
        }
        bgPanToster.SetActive(false);
        ItemManager.ItemGet(2, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        flag |= StageFlag.isGetGrilBread;
    }

    /// <summary>
    /// パンをセットする
    /// </summary>
    /// <param name="_hit">ヒットしてきたtransform</param>
    private void SetBread(Transform _hit)
    {
        // If UseItemCheck rejects the dish item, the tap changes nothing and the toaster is
        // untouched, so a later tap can retry.
        bool isUseBread = ItemManager.UseItemCheck("st15itemPanOnDish", false);
        if (!isUseBread)
        {
            return;
        }
        ItemManager.UseItemViewDisable("st15itemPanOnDish");
        _hit.InVailCollider();
        breadOnToaster.Show();
        lamp[0].Hide();
        lamp[1].Show();
        bgPanToster.SetActive(true);
        // EnableDefence here pairs with DisableDefece at the end of GrilBread, three seconds
        // later, so the two calls must stay matched.
        UiManager.EnableDefence();
        // Started by its name string, which must match GrilBread.
        StartCoroutine("GrilBread");

    }

    /// <summary>
    /// パンを焼く
    /// </summary>
    private IEnumerator GrilBread()
    {
        // Timeline after the bread is set: from 0 s lamp[1] is shown; at 2 s the lamps swap back
        // and the bread animation plays; at 3 s defence ends and breadOnToaster gets VailCollider.
        yield return new WaitForSeconds(2f);
        lamp[0].Show();
        lamp[1].Hide();
        // Uses the Animation component reached through the animation property, so breadOnToaster
        // must carry one with a default clip.
        breadOnToaster.animation.Play();

        yield return new WaitForSeconds(1f);
        UiManager.DisableDefece();
        breadOnToaster.VailCollider();
    }


    /// <summary>
    /// BreadOnDishを獲得する
    /// </summary>
    private void GetBreadOnDish()
    {
        if (flag.HasFlag(StageFlag.isGetBreadOnDish))
        {
            return;
        }
        // Grants item index 1; the toaster later accepts it as st15itemPanOnDish.
        ItemManager.ItemGet(1, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        flag |= StageFlag.isGetBreadOnDish;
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
}
