/*
 * Stage 3 manager: plays conversation 0 and opens the choice window both at serif 3 and when the
 * conversation ends, and handles taps on the key and letter by object name. The key must be the
 * item in use to open the item box, after which the box answers with common serif 16.
 */
using System;
using EscapeGameData;
using UnityEngine;

/// <summary>
/// ３専用のゲームマネージャ
/// </summary>
public class Stage3 : GameManager
{
    /// <summary>
    /// キーを取ったか
    /// </summary>
    private bool isGetKey = false;

    /// <summary>
    /// 手紙を取る
    /// </summary>
    private bool isGetLetter = false;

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
        //3番目の選択肢の処理を辞書に登録
        int[] key = { 3 };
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
        // Dispatch is by exact GameObject name; other names are ignored.
        if (_hit.name == "ItemLeter")
        {
            //封筒を取る
            GetLetter();
        }
        else if (_hit.name == "ItemKey")
        {
            //キーを取る
            GetKey();
        }
    }



    /// <summary>
    /// 封筒を開ける時のセリフ（独自）
    /// </summary>
    protected override void OpenItemBox()
    {

        // Opening is refused unless "itemKey" is the item in use; its item view is then disabled.
        if (!ItemManager.UseItemCheck("itemKey"))
        {
            return;
        }

        ItemManager.UseItemViewDisable("itemKey");

        base.OpenItemBox();
        LoadSetCommonShortSerif(16);
    }

    /// <summary>
    /// キーを取る
    /// </summary>
    private void GetKey()
    {
        if (isGetKey)
        {
            return;
        }

        // Item index 1 is the key; the flag stops a second tap from adding it again.
        ItemManager.ItemGet(1, SoundSwitch.ON, ItemManager.ScreenUp.OFF);

        isGetKey = true;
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
        // Taking the letter clears the stage.
        StageClear();
        isGetLetter = true;
    }

    /// <summary>
    /// ステージ固有の封筒を開いている時のセリフ
    /// </summary>
    protected override void ItemBoxSerif()
    {
        // Once the box is open, common serif 16 replaces the base dialogue.
        if (isOpenItemBox)
        {
            LoadSetCommonShortSerif(16);
        }
        else
        {
            base.ItemBoxSerif();
        }
    }


}
