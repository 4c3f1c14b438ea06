/*
 * Runs one escape-room stage from taps and keypad results, keeping puzzle progress as bits in a
 * flags field that are only ever set. TouchAction routes each tap by object name. The lighter is
 * picked up on the first tap and lit on the next. The box tap first spends the lit lighter when
 * that item is selected, and opens the box on a later tap. A correct keypad answer sets the bit
 * that OpenItemBox needs, and the serif overrides read the same bits so their lines follow the
 * puzzle state.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// ステージ１２の制御
/// </summary>
public class Stage12 : GameManager 
{
	/// <summary>
	/// Each member is its own power of two, so steps combine with |= and are tested one at a time
	/// with HasFlag; the default value none means no step is done.
	/// </summary>
	[Flags]
	private enum StageFlag
	{
		none					= 0,
		isMatchTenkey			= 1 << 0,
		isGetLighter			= 1 << 1,
		isUseLighter			= 1 << 2,
		isFireOnLighter			= 1 << 3,
		isOpenst12ItemBox		= 1 << 4
	}
	[SerializeField]
	private ItemZoomPoint bgLetter;
	[SerializeField]
	private ZoomPoint bgTenkey;
	/// <summary>
	/// Starts at none and gains bits as the player advances; no code in this class clears a bit, so
	/// every step is one-way.
	/// </summary>
	private StageFlag flag;
	[SerializeField]
	private SpriteRenderer[] eventPicture;
	[SerializeField]
	private tk2dSprite eventFace;
	[SerializeField]
	private SpriteRenderer[] st12ItemBox;
	[SerializeField]
	private SpriteRenderer lighter;
	[SerializeField]
	private Sprite onFireLighter;
	/// <summary>
	/// Kept apart from flag; it guards GetLetter so StageClear runs at most once.
	/// </summary>
	private bool isGetLetter;

    protected override void StagePerStart()
    {
        // Registers this stage on the shared singleton before the delayed setup runs.
        Singleton<EscapeGameData.EscapeGame>.Instance.GameManager = this;
        // Invoke finds the method by its name string after 0.2 seconds, so renaming SetStartSerif
        // without changing this string silently stops the opening conversation.
        Invoke("SetStartSerif", 0.2f);
    }

    /// <summary>
    /// STAGE12のシリフを維持する
    /// </summary>
    private void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        // key and action go to AddTable side by side, so entries at the same index belong
        // together: 5 with ShowChooseWindow, 16 with ShowEventPicture, 29 with ChangeModePicture
        // and 30 with HideEventPicture. Both arrays must keep equal length and matching order.
        int[] key = { 5, 16, 29, 30 };
        Action[] action = { ShowChooseWindow, Character.ShowEventPicture,
                                          Character.ChangeModePicture, Character.HideEventPicture };
        eventDictionary.AddTable(key, action);
        Character.ShowShiho();
        SetConversaion(StageConversation, SerifCounter, ShowChooseWindow);
        Character.afterHideSerifDelegate += HideSiho;
        // Runs after the conversation is set up: the pictures are registered with Character, then
        // hidden until an event calls for them.
        SendEventPicture();
    }

    /// <summary>
    /// イベントピクチャを送る
    /// </summary>
    private void SendEventPicture()
    {
        Character.EventPicture.AddList(eventPicture);
        Character.EventFace = eventFace;
        for (int i = 0; i < eventPicture.Length; i++)
        {
            eventPicture[i].InVisible();
        }
        eventFace.InVisible();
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
        // Names are compared exactly, so a renamed scene object matches no branch and its tap does
        // nothing.
        if (_hit.name == "ItemLeter")
        {
            GetLetter();
        }
        else if (_hit.name == "ItemLighter")
        {
            TapLighterAction();
        }
        else if (_hit.name == "CloseBox")
        {
            TapActionControlOnPhase();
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
            // The coroutine is started by its name string, which must match the UnMatcTenkey
            // override below.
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

    /// <summary>
    /// Keeps the base iterator in the shared commonIterator field and waits for it as a nested
    /// coroutine. When it finishes, the same iterator goes to EndResetCoroutine.
    /// </summary>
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
        // Before the keypad match the base call is skipped, so the tap has no effect.
        if (!flag.HasFlag(StageFlag.isMatchTenkey))
        {
            return;
        }
        base.OpenItemBox();
    }

    /// <summary>
    /// ライターに対してタッチイベント
    /// </summary>
    private void TapLighterAction()
    {
        // With flag at none, the first tap runs GetLighter and sets isGetLighter; every later tap
        // goes to FireOnLighter, which acts only once.
        bool hasLighter = flag.HasFlag(StageFlag.isGetLighter);
        if (hasLighter)
        {
            FireOnLighter();
        }
        else if (!hasLighter)
        {
            GetLighter();
        }
    }

    /// <summary>
    /// ライターを獲得する
    /// </summary>
    private void GetLighter()
    {
        if (flag.HasFlag(StageFlag.isGetLighter))
        {
            return;
        }
        // Grants item index 1; the letter uses index 0.
        ItemManager.ItemGet(1, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        flag |= StageFlag.isGetLighter;
    }

    /// <summary>
    /// ライターに火をつけた時の処理
    /// </summary>
    private void FireOnLighter()
    {
        if (flag.HasFlag(StageFlag.isFireOnLighter))
        {
            return;
        }
        lighter.sprite = onFireLighter;
        LoadSetStageShortSerif(4);
        flag |= StageFlag.isFireOnLighter;
    }


    /// <summary>
    /// 炎が灯ったライターを使うアクションを判定
    /// </summary>    
    private void TapActionControlOnPhase()
    {
        // The box tap does two jobs in order: until isUseLighter is set it tries UseLighter, and
        // after that it opens the box.
        bool isUseItem = flag.HasFlag(StageFlag.isUseLighter);
        if (isUseItem)
        {
            OpenSt12ItemBox();
        }
        else
        {
            UseLighter();
        }
    }

    /// <summary>
    /// 炎が灯ったライターを使う
    /// </summary>
    private void UseLighter()
    {
        // The lighter must be lit first; with an unlit lighter the box tap changes nothing.
        if (!flag.HasFlag(StageFlag.isFireOnLighter))
        {
            return;
        }
        // Goes on only when UseItemCheck accepts the lighter item for this tap; otherwise nothing
        // changes and the next box tap tries again.
        bool isUseLighter = ItemManager.UseItemCheck("st12itemLighter", false);
        if (isUseLighter)
        {
            ItemManager.UseItemViewDisable("st12itemLighter");
            LoadSetStageShortSerif(5);
            flag |= StageFlag.isUseLighter;
        }
    }

    /// <summary>
    /// st12ItemBoxを開く
    /// </summary>
    private void OpenSt12ItemBox()
    {
        if (!flag.HasFlag(StageFlag.isUseLighter))
        {
            return;
        }
        // Hides st12ItemBox[0] and shows st12ItemBox[1], so the array needs at least two entries.
        st12ItemBox[0].SetActive(false);
        st12ItemBox[1].SetActive(true);
        flag |= StageFlag.isOpenst12ItemBox;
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
        // StageClear runs before isGetLetter is set; the guard above stops a second clear.
        StageClear();
        isGetLetter = true;
    }

    protected override void PatternTenkeySerif()
    {
        LoadSetStageShortSerif(0);
    }

    protected override void ItemBoxSerif()
    {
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

    protected override void St12BigBoxSerif()
    {
        if (flag.HasFlag(StageFlag.isUseLighter))
        {
            LoadSetStageShortSerif(5);
        }
        else
        {
            base.St12BigBoxSerif();
        }
    }

    protected override void St12LighterSerif()
    {
        if (flag.HasFlag(StageFlag.isFireOnLighter))
        {
            LoadSetStageShortSerif(4);
        }
        else
        {
            base.St12LighterSerif();
        }
    }
}
