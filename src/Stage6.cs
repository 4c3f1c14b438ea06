/*
 * Stage 6 manager that tracks progress in a bit-flag field. Tapping the memo gives item 1, a
 * correct tenkey code sets isMatchTenkey, and only then does OpenItemBox hide the tenkey and show
 * the letter, whose pickup clears the stage. Tenkey and item box dialogue change with the same
 * flags, and the choice window opens at serif 13 and when the opening conversation ends.
 */
using System;
using System.Collections.Generic;
using EscapeGameData;
using UnityEngine;


/// <summary>
/// ６番目のステージ
/// </summary>
public class Stage6 : GameManager
{

    /// <summary>
    /// 封筒
    /// </summary>
    [SerializeField]
    private ItemZoomPoint bgLetter;


    /// <summary>
    /// フラグ設定
    /// </summary>
    private StageFlag flag = StageFlag.none;

    /// <summary>
    /// 手紙を取る
    /// </summary>
    private bool isGetLetter = false;


    /// <summary>
    /// テンキー
    /// </summary>
    [SerializeField]
    private ZoomPoint bgTenkey;

    /// <summary>
    /// ステージ開始時の処理を各ステージで変える場合に記載
    /// </summary>
    protected override void StagePerStart()
    {
        //自身をセット
        EscapeGame.Instance.GameManager = this;
        //引っかかりのセリフ
        Invoke("SetStartSerif", 0.2f);
    }

    /// <summary>
    /// スタート時のセリフ
    /// 重なりの処理を記載
    /// </summary>
    private void SetStartSerif()
    {

        //ステージ開始時のメインセリフを読み込み
        LoadStageConversationSerif(0);
        //＊ステージごとに変えたい処理があれば追加できる
        //イベント辞書を追加
        int[] key = { 13 };
        Action[] value = { ShowChooseWindow };
        eventDictionary.AddTable(key, value);

        //しほ表示
        Character.ShowShiho();
        //会話演出開始
        SetConversaion(StageConversation, SerifCounter, ShowChooseWindow);
        //セリフ非表示のイベントに処理を追加
        Character.afterHideSerifDelegate += HideSiho;
    }

    /// <summary>
    /// チョイスウィンドウを表示
    /// </summary>
    private void ShowChooseWindow()
    {
        UiManager.ShowChooseWindow();
    }

    /// <summary>
    /// ステージ特有でのタッチ処理、ない場合
    /// </summary>
    protected override void TouchAction(Transform _hit)
    {
        if (_hit.name == "ItemLeter")
        {
            //封筒を取る
            GetLetter();
        }
        else if (_hit.name == "ItemMemo")
        {
            //テンキー部分を見ることが出来るようになる
            GetMemo();
        }

    }

    /// <summary>
    /// テンキー部分を見ることが出来るようになる
    /// </summary>
    private void GetMemo()
    {
        // A nonzero AND means the bit is set, the same test HasFlag makes; a repeat tap returns
        // before the item is added again.
        bool isAlreadtGet = !((flag & StageFlag.isGetMemo) == 0);

        if (isAlreadtGet)
        {
            return;
        }

        ItemManager.ItemGet(1, SoundSwitch.ON, ItemManager.ScreenUp.OFF);

        // OR sets this bit without touching isMatchTenkey.
        flag |= StageFlag.isGetMemo;
    }

    /// <summary>
    /// テンキーの答え合わせの仕方はステージ時に違うので独自に変えた
    /// </summary>
    /// <param name="_result"></param>
    public override void GetAnswerWithTenkey(bool _result)
    {
        //問題が合っていたら封筒を開けに行くアクション
        if (_result)
        {
            MatchTenkey();
        }
        else
        {
            // Starting by name resolves to the UnMatcTenkey override below.
            StartCoroutine("UnMatcTenkey");
        }

    }

    /// <summary>
    /// テンキー突破
    /// </summary>
    private void MatchTenkey()
    {
        // Close collider off and serif 18, then the flag that OpenItemBox and the dialogue methods
        // read.
        this.bgTenkey.InVailCollider();
        LoadSetCommonShortSerif(18);

        flag |= StageFlag.isMatchTenkey;
    }

    /// <summary>
    /// テンキー開錠失敗時
    /// </summary>
    protected override System.Collections.IEnumerator UnMatcTenkey()
    {
        commonIterator = base.UnMatcTenkey();
        yield return StartCoroutine(commonIterator);
        Singleton<EscapeGame>.Instance.EndResetCoroutine(commonIterator);
    }

    /// <summary>
    /// 封筒の中身を見れるようにする
    /// </summary>
    protected override void OpenItemBox()
    {
        // Without the matched-code bit the box does nothing.
        bool isMatchTenkey = !((flag & StageFlag.isMatchTenkey) == 0);
        if (!isMatchTenkey)
        {
            return;
        }

        base.OpenItemBox();

        // The tenkey view is deactivated and the letter activated in its place.
        this.bgTenkey.SetActive(false);
        bgLetter.SetActive(true);
    }

    /// <summary>
    /// 手紙を取る
    /// </summary>
    private void GetLetter()
    {
        if (isGetLetter)
        {
            return;
        }

        ItemManager.ItemGet(0, SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        StageClear();
        isGetLetter = true;
    }


    /// <summary>
    /// アイテムボックスを開く前の暗証番号セリフ
    /// </summary>
    protected override void TenkeySerif()
    {
        // Serif 18 once the code is matched, 22 before.
        if (flag.HasFlag(StageFlag.isMatchTenkey))
        {
            LoadSetCommonShortSerif(18);
        }
        else
        {
            LoadSetCommonShortSerif(22);
        }
    }


    /// <summary>
    /// ステージ固有の封筒を開いている時のセリフ
    /// </summary>
    protected override void ItemBoxSerif()
    {
        //封筒を開けている場合
        if (isOpenItemBox)
        {
            // Opened box first, then matched code (serif 21), otherwise the base dialogue.
            LoadSetCommonShortSerif(16);
        }
        //テンキー突破している場合
        else if (flag.HasFlag(StageFlag.isMatchTenkey) && !isOpenItemBox)
        {
            LoadSetCommonShortSerif(21);
        }
        //通常
        else
        {
            base.ItemBoxSerif();
        }
    }

    /// <summary>
    /// ステージ特有のフラグ
    /// </summary>
    [Flags]
    private enum StageFlag
    {
        /// <summary>
        /// Separate bits let both states be held at once in one field.
        /// </summary>
        none = 0x00,
        isGetMemo = 1 << 0,
        isMatchTenkey = 1 << 1,
    }
}
