/*
 * Runs stage 18 as a GameManager subclass, with StageFlag bits for the tenkey match, the hint memo
 * and the opened umbrella. TouchAction routes taps by object name. A correct tenkey answer sets
 * the bit that lets the item box open and changes the tenkey and item box serifs. Opening the
 * umbrella swaps its sprites and reveals the hint memo, and taking the letter clears the stage.
 */
using UnityEngine;
using System;
using EscapeGameData;
public class Stage18 : GameManager {

    /// <summary>
    /// Each member is one bit, combined with |= and read with HasFlag.
    /// </summary>
    [Flags]
    private enum StageFlag{
	none = 0,
	isMatchTenkey = 1, 
	isGetHintMemo = 1 << 1,
	isOpenUmbrella = 1 << 2,
};

    //----ゲーム毎に使う変数----

    //手紙を表示するオブジェクト
    [SerializeField]
    ItemZoomPoint bgLetter;

    //テンキー下のオブジェクト
    [SerializeField]
    ZoomPoint bgTenkey;

    //傘を開くオブジェクト
    [SerializeField]
    SpriteRenderer[] umbrella;
    [SerializeField]
    Sprite openUmbrella;

    //ヒントメモを表示するオブジェクト
    [SerializeField]
    SpriteRenderer[] hintMemo;

    StageFlag flag = StageFlag.none;//条件をいれるフラグ、


    //手紙をゲットしたかどうか
    bool isGetLetter = false;



    //ステージ毎に処理を変えたい場合以下の関数をoverrideする
    protected override void StagePerStart()
    {
        Singleton<EscapeGame>.Instance.GameManager = this;
        Invoke("SetStartSerif", 0.2f);
    }

    //セリフをセットする
    void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        // Serif number 8 pairs with ShowChooseWindow through AddTable, one number to one action.
        int[] serifTable = new int[] { 19 };
        Action[] actionTable = new Action[] { ShowChooseWindow };
        MyExtention.AddTable(eventDictionary, serifTable, actionTable);

        Character.ShowShiho();
        SetConversaion(StageConversation, SerifCounter, ShowChooseWindow);
        Character.afterHideSerifDelegate += HideSiho;

    }

    void ShowChooseWindow()
    {
        UiManager.ShowChooseWindow();
    }

    //クリックした先を判定する
    //押した場所によって処理を行う関数を書いてください
    protected override void TouchAction(Transform _hit)
    {
        // Names must match exactly; other taps do nothing here.
        if (_hit.name == "ItemLeter")
        {
            GetLetter();
        }
        else if (_hit.name == "ItemHintMemo")
        {
            GetHintMemo();
        }
        else if (_hit.name == "Umbrella")
        {
            OpenUmbrella();
        }
    }


    //テンキーの処理が終わったら呼びだす関数　テンキーの処理が終わったらここの関数をオーバライドで実装する
    public override void GetAnswerWithTenkey(bool _result)
    {
        if (_result)
        {
            MatchPattern();
        }
        else
        {
            // The coroutine is started by name and reaches the UnMatcTenkey override below.
            StartCoroutine("UnMatcTenkey");
        }
        
    }

    void MatchPattern()
    {
        // Disabling the tenkey collider blocks further input, and the isMatchTenkey bit is read by
        // OpenItemBox, TenkeySerif and ItemBoxSerif.
        bgTenkey.InVailCollider();
        LoadSetCommonShortSerif(18);
        flag |= StageFlag.isMatchTenkey;
    }

    protected override System.Collections.IEnumerator UnMatcTenkey()
    {
        // The same iterator is handed to EndResetCoroutine after it completes.
        commonIterator = base.UnMatcTenkey();
        yield return StartCoroutine(commonIterator);
        Singleton<EscapeGame>.Instance.EndResetCoroutine(commonIterator);
    }

    protected override void OpenItemBox()
    {
        // Before the tenkey matches, the item box ignores the request and the base method is
        // skipped.
        if (!flag.HasFlag(StageFlag.isMatchTenkey)) return;
        base.OpenItemBox();
    }

    void OpenUmbrella()
    {
        // Runs once: every umbrella renderer gets the openUmbrella sprite, then hintMemo[1] plays
        // its animation and hintMemo[0] appears, so hintMemo needs at least two entries.
        if (flag.HasFlag(StageFlag.isOpenUmbrella)) return;

        for (int i = 0; i < umbrella.Length; i++)
        {
            umbrella[i].sprite = openUmbrella;
        }

        hintMemo[1].animation.Play();
        hintMemo[0].SetActive(true);

        LoadSetStageShortSerif(1);
        flag |= StageFlag.isOpenUmbrella;


    }
    

    void GetHintMemo()
    {
        // Item 1 is given only on the first tap.
        if (flag.HasFlag(StageFlag.isGetHintMemo)) return;
        ItemManager.ItemGet(1, SoundSwitch.ON);
        flag |= StageFlag.isGetHintMemo;

    }

    void GetLetter()
    {
        // The guard lets the letter and StageClear happen only once.
        if (isGetLetter) return;
        ItemManager.ItemGet(0, SoundSwitch.ON);
        StageClear();
        isGetLetter = true;
    }

    //ステージ固有の処理が終わった時に呼びだす関数　フラグを管理するのに使う
    protected override void TenkeySerif()
    {
        // Common serif 18 plays after the match and 25 before it.
        if (flag.HasFlag(StageFlag.isMatchTenkey))
        {
            LoadSetCommonShortSerif(18);
        }
        else
        {
            LoadSetCommonShortSerif(25);
        }

    }

    protected override void ItemBoxSerif()
    {
        // Checked in order: an open box gives 16, a matched but closed box gives 21, and otherwise
        // the base serif is used.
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




    protected override void St18UmbrellaSerif()
    {

        // Once the umbrella is open, the stage serif 1 that OpenUmbrella played is repeated.
        if (flag.HasFlag(StageFlag.isOpenUmbrella))
        {
            LoadSetStageShortSerif(1);
        }
        else
        {
            base.St18UmbrellaSerif();
        }
    }
}
