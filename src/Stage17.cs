/*
 * Runs stage 17 as a GameManager subclass, recording progress as bits in a StageFlag value that is
 * only ever added to. TouchAction sends each tap by object name to a pickup or action, and the
 * overridden serif methods choose their lines from the same bits. A correct tenkey answer sets
 * isMatchTenkey, and only then can the wash stand door open and show the letter, whose pickup
 * clears the stage. The bath powder shows while the kitchen drawer is open until it is taken, and
 * the seal can be placed once the powder has been taken.
 */
using UnityEngine;
using System;
using EscapeGameData;
public class Stage17 : GameManager {

    /// <summary>
    /// Each member is its own bit, so several can hold at once, e.g. isGetBathPawder | isGetSeal =
    /// 2 | 4 = 6, and HasFlag tests one bit without disturbing the others.
    /// </summary>
    [Flags]
    private enum StageFlag {
        none = 0,
        isMatchTenkey = 1,
        isGetBathPawder = 1 << 1,
        isGetSeal = 1 << 2,
        isSetSheel = 1 << 3,
};

    //----ゲーム毎に使う変数----

    //手紙を表示するオブジェクト
    [SerializeField]
    ItemZoomPoint bgLetter;

    //テンキー下のオブジェクト
    [SerializeField]
    ZoomPoint bgTenkey;

    //入浴剤のオブジェクト
    [SerializeField]
    ZoomPoint bgBathPowder;

    //dacを上下反転させるスプライト
    [SerializeField]
    SpriteRenderer[] dac;
    
    
    /// <summary>
    /// Starts empty, and this class only sets bits with |=, so every stage condition stays true
    /// once reached.
    /// </summary>
    StageFlag flag = StageFlag.none;//条件をいれるフラグ、

    //上下の向きをチェンジしたかどうかを表す
    bool isChangeDirection = false;

    //手紙をゲットしたかどうか
    bool isGetLetter = false;



    //ステージ毎に処理を変えたい場合以下の関数をoverrideする
    protected override void StagePerStart()
    {
        Singleton<EscapeGame>.Instance.GameManager = this;
        // Invoke finds the method by its name string after 0.2 seconds, so renaming SetStartSerif
        // silently stops the opening conversation.
        Invoke("SetStartSerif", 0.2f);
    }

    //セリフをセットする
    void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        // Both arrays have one element, pairing serif number 8 with ShowChooseWindow when AddTable
        // fills eventDictionary.
        int[] serifTable = new int[] { 8 };
        Action[] actionTable = new Action[] { ShowChooseWindow };
        MyExtention.AddTable(eventDictionary, serifTable, actionTable);

        Character.ShowShiho();
        SetConversaion(StageConversation, SerifCounter, ShowChooseWindow);
        // HideSiho is added with += each time this runs, so it joins any handlers already on the
        // delegate.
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
        // Exact names are tested first; the last branch uses Contains, so any object whose name
        // includes "UpDac" flips the dac sprites.
        if (_hit.name == "ItemLeter")
        {
            GetLetter();
        }
        else if (_hit.name == "ItemBathPowder")
        {
            GetBathPowder();
        }
        else if (_hit.name == "ItemSeal")
        {
            GetSeal();
        }
        else if (_hit.name == "SetSeal")
        {
            TapActionPerPhaseOnSeal(_hit);
        }
        else if (_hit.name.Contains("UpDac"))
        {
            ChangeDacDirection();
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
            // The coroutine is started by name, which reaches this class's UnMatcTenkey override.
            StartCoroutine("UnMatcTenkey");
        }

    }

    void MatchPattern()
    {
        // Turning off the tenkey collider keeps it from being used again, and the isMatchTenkey
        // bit then unlocks the wash stand door and changes the tenkey serif.
        bgTenkey.InVailCollider();
        LoadSetCommonShortSerif(18);
        flag |= StageFlag.isMatchTenkey;
    }

    protected override System.Collections.IEnumerator UnMatcTenkey()
    {
        // The base iterator is kept in commonIterator so that EndResetCoroutine receives the same
        // iterator once it has run to its end.
        commonIterator = base.UnMatcTenkey();
        yield return StartCoroutine(commonIterator);
        Singleton<EscapeGame>.Instance.EndResetCoroutine(commonIterator);
    }

    
    void ChangeDacDirection()
    {
        // Needs at least two dac entries; e.g. with isChangeDirection false a tap hides dac[0],
        // shows dac[1] and sets it true, and the next tap reverses that.
        if (isChangeDirection)
        {
            dac[0].SetActive(true);
            dac[1].SetActive(false);
            isChangeDirection = false;
        }
        else
        {
            dac[0].SetActive(false);
            dac[1].SetActive(true);
            isChangeDirection = true;
        }
    }

    void TapActionPerPhaseOnSeal(Transform _hit)
    {
        // Until the powder has been taken, tapping the seal spot takes the powder; after that, the
        // same tap tries to place the seal.
        bool isGetpowder = flag.HasFlag(StageFlag.isGetBathPawder);

        if (isGetpowder)
        {
            SetSeal(_hit);
        }
        else
        {
            GetBathPowder();
        }
    }

    void SetSeal(Transform _hit)
    {
        // Nothing happens unless the seal item passes UseItemCheck; on success the tapped object
        // is shown and isSetSheel changes the bath powder serif.
        if (!ItemManager.UseItemCheck("st17itemSeal")) return;

        ItemManager.UseItemViewDisable("st17itemSeal");
        _hit.Show();
        LoadSetStageShortSerif(4);
        flag |= StageFlag.isSetSheel;
    }

    void GetSeal()
    {
        // Runs once: the text is cleared and item 2 is given only while the isGetSeal bit is
        // unset.
        if (flag.HasFlag(StageFlag.isGetSeal))
        {
            return;
        }
        Character.SetText(string.Empty);
        ItemManager.ItemGet(2, SoundSwitch.ON);

        flag |= StageFlag.isGetSeal;
    }

    void GetBathPowder()
    {
        // Runs once: the zoom closes, item 1 is given and bgBathPowder is hidden, and the flag
        // also stops the drawer from showing it again.
        if (flag.HasFlag(StageFlag.isGetBathPawder))
        {
            return;
        }
        Room.ZoomClose();
        ItemManager.ItemGet(1, SoundSwitch.ON);
        bgBathPowder.SetActive(false);
        flag |= StageFlag.isGetBathPawder;
    }
        

    protected override void OpenCloseKitchenDrawer()
    {
        // The base call runs first, and the powder's visibility below follows isOpenKitchenDrawer
        // as read after it.
        base.OpenCloseKitchenDrawer();

        if (flag.HasFlag(StageFlag.isGetBathPawder))
        {
            return;
        }

        if (isOpenKitchenDrawer)
        {
            bgBathPowder.SetActive(true);
        }
        else
        {
            bgBathPowder.SetActive(false);
        }
    }


    protected override void OpenCloseWashStandDoor()
    {
        // Before the tenkey matches, the door does not react at all, because the base method is
        // not called.
        if (!flag.HasFlag(StageFlag.isMatchTenkey)) return;

        base.OpenCloseWashStandDoor();

        if (isOpenWashDoor)
        {
            bgLetter.SetActive(true);
        }
        else
        {
            bgLetter.SetActive(false);
        }
    }

    void GetLetter()
    {
        // The guard lets the letter be given and StageClear run only once.
        if (isGetLetter) return;
        ItemManager.ItemGet(0, SoundSwitch.ON);
        StageClear();
        isGetLetter = true;

    }

    //ステージ固有の処理が終わった時に呼びだす関数　フラグを管理するのに使う
    protected override void BathSerif()
    {
        LoadSetStageShortSerif(0);
    }
    protected override void St17BathPawderSerif()
    {
        // After the seal is placed, stage serif 4 is used, the same line SetSeal plays.
        bool isSetseal = flag.HasFlag(StageFlag.isSetSheel);

        if (isSetseal)
        {
            LoadSetStageShortSerif(4);
        }
        else
        {
            base.St17BathPawderSerif();
        }
    }
    protected override void PatternTenkeySerif()
    {
        // After the match, common serif 18 is repeated, the same line MatchPattern plays.
        bool isMatchPattern = flag.HasFlag(StageFlag.isMatchTenkey);

        if (isMatchPattern)
        {
            LoadSetCommonShortSerif(18);
        }
        else
        {
            base.PatternTenkeySerif();
        }
    }

}
