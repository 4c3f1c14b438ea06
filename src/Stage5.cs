/*
 * Stage 5 manager built as a chain of gates: a correct tenkey code sets isMatchTenkey, which lets
 * OpenItemBox run and reveal the battery; the battery used on the duck swaps its sprites and fades
 * in the letter, whose collider is enabled only when the fade ends; taking the letter clears the
 * stage. Tenkey, item box and duck dialogue follow the same flags, and the choice window opens at
 * serif 11 and when the opening conversation ends.
 */
using System;
using System.Collections.Generic;
using EscapeGameData;
using UnityEngine;


/// <summary>
/// ５番目のステージ
/// </summary>
public class Stage5 : GameManager
{
    /// <summary>
    /// 決定ボタンを叩いた
    /// </summary>
    private bool isMatchTenkey = false;

    /// <summary>
    /// 封筒(リプレイスする)
    /// </summary>
    [SerializeField]
    private ItemZoomPoint bgLetter;

    /// <summary>
    /// Battery zoom point, activated by OpenItemBox once the code has been matched.
    /// </summary>
    [SerializeField]
    private ItemZoomPoint bgBattery;


    /// <summary>
    /// ダックの画像
    /// </summary>
    [SerializeField]
    private Sprite[] openMouthDuckDall;



    /// <summary>
    /// ダック変更前の画像
    /// </summary>
    [SerializeField]
    private SpriteRenderer[] duckDall;

    /// <summary>
    /// 電池をセットした
    /// </summary>
    private bool isSetBattery = false;

    /// <summary>
    /// 電池を手に入れた
    /// </summary>
    private bool isGetBattery = false;

    /// <summary>
    /// テンキー
    /// </summary>
    [SerializeField]
    private ZoomPoint bgTenkey;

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
        int[] key = { 11 };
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
        else if (_hit.name == "ItemBattery")
        {
            //電池を取る
            GetBattery();
        }
        else if (_hit.name == "DuckDall")
        {
            //ダックに電池をセット
            SetBattery();
        }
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
        //バツボタンをない
        this.bgTenkey.InVailCollider();
        //テンキー突破
        isMatchTenkey = true;
        // The tenkey close collider is disabled just above, and common serif 18 plays.
        LoadSetCommonShortSerif(18);
    }

    /// <summary>
    /// テンキー開錠失敗時
    /// </summary>
    protected override System.Collections.IEnumerator UnMatcTenkey()
    {
        // Runs the base failure sequence to completion, then passes its iterator to
        // EndResetCoroutine.
        commonIterator = base.UnMatcTenkey();
        yield return StartCoroutine(commonIterator);
        Singleton<EscapeGame>.Instance.EndResetCoroutine(commonIterator);
    }




    /// <summary>
    /// テンキー突破後に封筒を開ける
    /// </summary>
    protected override void OpenItemBox()
    {
        // Without a matched code the box stays shut and the battery stays hidden.
        if (!isMatchTenkey)
        {
            return;
        }

        base.OpenItemBox();

        bgBattery.SetActive(true);
    }

    /// <summary>
    /// ダックに電池をセット
    /// </summary>
    private void SetBattery()
    {

        // Runs once, and only with "st5itemBattery" as the item in use.
        if (isSetBattery)
        {
            return;
        }

        if (!ItemManager.UseItemCheck("st5itemBattery"))
        {
            return;
        }

        ItemManager.UseItemViewDisable("st5itemBattery");

        ChangeDuckSprite();
        this.LoadSetStageShortSerif(3);

        // The letter starts fading in 0.5 s after the sprite swap.
        Invoke("FadeInLetter", 0.5f);

        isSetBattery = true;
    }

    /// <summary>
    /// ダックの画像を口を開けたものに変更
    /// </summary>

    private void ChangeDuckSprite()
    {
        // Pairs by index: duckDall[i] gets openMouthDuckDall[i], so openMouthDuckDall needs at
        // least as many entries.
        for (int i = 0; i < duckDall.Length; i++)
        {
            duckDall[i].sprite = openMouthDuckDall[i];
        }

    }

    /// <summary>
    /// 封筒をフェードイン
    /// </summary>

    private void FadeInLetter()
    {
        // Fades the SpriteRenderer on bgLetter to 255 over 0.8 s and enables its collider only at
        // the end, so the letter cannot be tapped while still invisible.
        SpriteRenderer sprite = bgLetter.GetComponent<SpriteRenderer>();
        commonIterator = MyEffect.AlphaFade(sprite, 0.8f, 255f, () =>
        {
            sprite.VailCollider();
            Singleton<EscapeGame>.Instance.EndResetCoroutine(commonIterator);
        }
        );
        StartCoroutine(commonIterator);
    }

    /// <summary>
    /// 電池を取る
    /// </summary>
    private void GetBattery()
    {
        if (isGetBattery)
        {
            return;
        }

        // Item index 1 is the battery.
        ItemManager.ItemGet(1, SoundSwitch.ON, ItemManager.ScreenUp.OFF);

        isGetBattery = true;
    }

    /// <summary>
    /// 手紙をゲット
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
        // Common serif 20 plays for the tenkey regardless of progress.
        LoadSetCommonShortSerif(20);
    }

    /// <summary>
    /// ステージ固有の封筒を開いている時のセリフ
    /// </summary>
    protected override void ItemBoxSerif()
    {
        //封筒を開けている場合
        if (isOpenItemBox)
        {
            // Order matters: an opened box wins, then a matched code gives serif 21, otherwise the
            // base dialogue.
            LoadSetCommonShortSerif(16);
        }
        //テンキー突破している場合
        else if (isMatchTenkey && !isOpenItemBox)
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
    /// ダックに電池をセットした後のセリフ
    /// </summary>
    protected override void St5DuckDallSerif()
    {
        // Once the battery is set, stage serif 3 replaces the base duck dialogue.
        if (isSetBattery)
        {
            LoadSetStageShortSerif(3);
        }
        else
        {
            base.St5DuckDallSerif();
        }
    }
}
