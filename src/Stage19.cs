/*
 * Runs stage 19 as a GameManager subclass whose puzzle is a typed word rather than a tenkey code.
 * The opening conversation registers events on serifs 9 and 10, and the one on 10 adds a later
 * event that gives the hint memo. A matching word locks the input, then half a second later starts
 * conversation 1, whose hiding clears the stage. The kitchen drawer shows a hint can while it is
 * open.
 */
using UnityEngine;
using System;
using EscapeGameData;
public class Stage19 : GameManager {

    /// <summary>
    /// Only one bit exists, set when the word matches.
    /// </summary>
    [Flags]
    private enum StageFlag
    {
        none = 0,
        isMatchTenkey = 1,
    };

    //----ゲーム毎に使う変数----

    //手紙を表示するオブジェクト
    [SerializeField]
    ItemZoomPoint bgLetter;

    //テンキー下のオブジェクト
    [SerializeField]
    ZoomPoint bgTenkey;

    //台所の引き出しを開けて表示するヒントの缶
    [SerializeField]
    SpriteRenderer hintCan;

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
        // Serif 9 opens the choose window, and serif 10 runs AddEventWithEndChoose, which
        // registers one more event.
        int[] serifTable = new int[] { 9, 10 };
        Action[] actionTable = new Action[] { ShowChooseWindow, AddEventWithEndChoose };
        MyExtention.AddTable(eventDictionary, serifTable, actionTable);

        Character.ShowShiho();
        SetConversaion(StageConversation, SerifCounter, ShowChooseWindow);
        Character.afterHideSerifDelegate += HideSiho;

    }

    void ShowChooseWindow()
    {
        UiManager.ShowChooseWindow();
    }

    protected override void AddEventWithEndChoose()
    {
        // The serif number is offset by insertLength; e.g. with insertLength 5, serif 28 calls
        // GetHintMemo.
        int[] serifTable = new int[] { insertLength + 23 };
        Action[] actionTable = new Action[] { GetHintMemo };
        MyExtention.AddTable(eventDictionary, serifTable, actionTable);
    }

    void GetHintMemo()
    {

        // There is no guard here, so each call gives item 1 and zooms to "st19HintMemo" before
        // hiding the character.
        ItemManager.ItemGet(1, SoundSwitch.ON);
        Room.ZoomItemAction("st19HintMemo", SoundSwitch.ON);
        HideSiho();        
    }

    //クリックした先を判定する
    //押した場所によって処理を行う関数を書いてください
    protected override void TouchAction(Transform _hit)
    {
        if (_hit.name == "ItemLeter")
        {
            GetLetter();
        }
    }


    //テンキーの処理が終わったら呼びだす関数　テンキーの処理が終わったらここの関数をオーバライドで実装する
    public override void AnswerCheckWord()
    {
        if(isTextAnswerMatch())
        {
            MatchWord();
        }
        else
        {
            // A wrong word starts the UnMatcTenkey override by name.
            StartCoroutine("UnMatcTenkey");
        }
        
    }

    void MatchWord()
    {
        // Input is locked and defence enabled now; SetEndSerif undoes both after 0.5 seconds and
        // then starts conversation 1.
        bgTenkey.InVailCollider();
        UiManager.InvailInput();
        flag |= StageFlag.isMatchTenkey;
        UiManager.EnableDefence();
        Invoke("SetEndSerif", 0.5f);
    }

    protected override System.Collections.IEnumerator UnMatcTenkey()
    {
        // The same iterator goes to EndResetCoroutine after it finishes.
        commonIterator = base.UnMatcTenkey();
        yield return StartCoroutine(commonIterator);
        Singleton<EscapeGame>.Instance.EndResetCoroutine(commonIterator);
    }

    void SetEndSerif()
    {
        UiManager.DisableDefece();
        UiManager.DisableInput();
        LoadStageConversationSerif(1);
        Character.ShowShiho();
        SetConversaion(StageConversation, SerifCounter, ShowChooseWindow);
        Character.afterHideSerifDelegate += HideSiho;
        // StageClear is appended after HideSiho, so it runs when this closing conversation is
        // hidden.
        Character.afterHideSerifDelegate += StageClear;
    }


    protected override void OpenCloseKitchenDrawer()
    {
        base.OpenCloseKitchenDrawer();

        // Reads isOpenKitchenDrawer after the base call, so the can follows the drawer's state.
        if (isOpenKitchenDrawer)
        {
            hintCan.SetActive(true);
        }
        else
        {
            hintCan.SetActive(false);
        }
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
    protected override void ShihoSerif()
    {
        UiManager.EnableUIInput();
    }

}
