/*
 * Runs stage 2 as a GameManager subclass, tracking progress with separate bool fields instead of a
 * flag enum. Taps are routed by object name to one-time pickups of the letter, which clears the
 * stage, and of the flower. A correct tenkey answer turns off the tenkey zoom, makes the first
 * item box tappable and changes the item box serif.
 */
using UnityEngine;
using EscapeGameData;

public class Stage2 : GameManager {
    //----ゲーム毎に使う変数----

    //テンキーを拡大表示するオブジェクト
    [SerializeField]
    ZoomPoint tenkeyUp;

    //テンキーの答えが合ったかどうか
    bool isMathTenkey = false;

    //手紙をゲットしたかどうか
    bool isGetLetter = false;

    //花をゲットしたかどうか
    bool isGetFlower = false;


    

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
        // Serif number 3 pairs with ShowChooseWindow through AddTable.
        int[] serifTable = new int[] { 3 };
        System.Action[] actionTable = new System.Action[] { ShowChooseWindow };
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
        else if (_hit.name == "Itemst2Flower")
        {
            GetFlower();
        }
    }


    //テンキーの処理が終わったら呼びだす関数　テンキーの処理が終わったらここの関数をオーバライドで実装する
    public override void GetAnswerWithTenkey(bool _result)
    {
        if (_result)
        {
            TenkeyMatch();
        }
        else
        {
            // The coroutine is started by name and resolves to the base UnMatcTenkey, since this
            // class does not override it.
            StartCoroutine("UnMatcTenkey");
        }
        
    }

    void TenkeyMatch()
    {
        LoadSetCommonShortSerif(18);
        // The tenkey zoom collider is turned off and itemBox[0] gets its collider, so the box can
        // only be tapped after a match.
        tenkeyUp.InVailCollider();
        itemBox[0].VailCollider();
        isMathTenkey = true;
    }

    void GetFlower()
    {
        // Item 1 is given only on the first tap.
        if (isGetFlower) return;
        ItemManager.ItemGet(1, SoundSwitch.ON);
        isGetFlower = true;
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
    protected override void ItemBoxSerif()
    {
        // Checked in order: an open box gives common serif 16, a matched but closed box gives
        // stage serif 2, and otherwise the base serif is used.
        if (isOpenItemBox)
        {
            LoadSetCommonShortSerif(16);
        }
        else if (isMathTenkey && !isOpenItemBox)
        {
            LoadSetStageShortSerif(2);
        }
        else
        {
            base.ItemBoxSerif();
        }
    }

}
