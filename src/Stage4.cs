/*
 * Stage 4 manager. A correct tenkey code unlocks the washstand door, and opening that door reveals
 * bgLetter. Tapping "BaseSheel" first takes the written paper, and a second tap turns it into the
 * wall-piece item; using that item on "SetWallDeko" shows both treeSheel sprites and changes the
 * bath wall dialogue. Picking up the letter clears the stage, and the choice window opens at serif
 * 6 and when the opening conversation ends.
 */
using System;
using EscapeGameData;
using UnityEngine;

public class Stage4 : GameManager
{

    /// <summary>
    /// 上に書かれたら暗証番号
    /// </summary>
    [SerializeField]
    private SpriteRenderer bgLetter;

    /// <summary>
    /// 壁面の木片
    /// </summary>
    [SerializeField]
    private SpriteRenderer[] treeSheel;

    /// <summary>
    /// 単体か、木片をくっつけたのか
    /// </summary>
    private bool isSetTreeSheel = false;

    /// <summary>
    /// 切れっぱしをゲットしたか
    /// </summary>
    private bool isGetSheel = false;

    /// <summary>
    /// 書いてる紙をゲットしたか
    /// </summary>
    private bool isGetBasePaper = false;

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
        int[] key = { 6 };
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
        else if (_hit.name == "BaseSheel")
        {
            TapSheelAction();
        }
        else if (_hit.name == "SetWallDeko")
        {
            SetTreeSheel();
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
            // A wrong code gets no stage-specific handling here.
            VailWashStandDoor();
        }
    }

    /// <summary>
    /// テンキー突破
    /// </summary>
    private void VailWashStandDoor()
    {
        //バツボタンをない
        bgTenkey.InVailCollider();

        //洗面所のドアはトビラを開いて使う
        washStandDoor.VailCollider();

        // Follows disabling the tenkey close collider and enabling the washStandDoor collider, so
        // the door becomes tappable only after the code is matched.
        LoadSetCommonShortSerif(18);
    }

    /// <summary>
    /// 洗面所のタイルに嵌める木くずの処理
    /// </summary>
    private void SetTreeSheel()
    {
        // Needs "st4itemWallDeko" as the item in use; once placed, isSetTreeSheel switches the
        // bath wall dialogue to stage serif 3.
        if (!ItemManager.UseItemCheck("st4itemWallDeko"))
        {
            return;
        }

        ItemManager.UseItemViewDisable("st4itemWallDeko");

        LoadSetStageShortSerif(3);
        treeSheel[0].Show();
        treeSheel[1].Show();
        isSetTreeSheel = true;
    }

    /// <summary>
    /// 洗面館の戸を開けたら書いてる紙を可視化の後オーバーライド
    /// </summary>
    protected override void OpenCloseWashStandDoor()
    {
        // The base toggles the door first, so isOpenWashDoor already holds the new state and
        // bgLetter follows it.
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

    /// <summary>
    /// 書いた紙の扱い
    /// </summary>
    private void TapSheelAction()
    {
        // First tap takes the paper, second converts it; once both flags are set, further taps do
        // nothing.
        if (!isGetBasePaper)
        {
            GetBasePaper();
        }
        else if (!isGetSheel && isGetBasePaper)
        {
            GetSheel();
        }
    }

    /// <summary>
    /// 切れっぱしを取る
    /// </summary>
    private void GetSheel()
    {
        if (isGetSheel)
        {
            return;
        }

        // Replaces the held "st4BasePaper" with "st4itemWallDeko", closes the current zoom and
        // zooms the new item so the change is visible.
        ItemManager.ChangeItemState("st4BasePaper", "st4itemWallDeko");
        Room.ZoomItemClose(SoundSwitch.ON);
        Singleton<EscapeGame>.Instance.Room.ZoomItemAction("st4itemWallDeko", SoundSwitch.ON);
        isGetSheel = true;
    }

    /// <summary>
    /// 書いてる紙を取る
    /// </summary>
    private void GetBasePaper()
    {
        if (isGetBasePaper)
        {
            return;
        }

        // Item index 1 is the written paper; item 0 is the letter.
        ItemManager.ItemGet(1, SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        isGetBasePaper = true;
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
    /// 木片を嵌めた後の浴室の壁のセリフ
    /// </summary>
    protected override void St4BathWallSerif()
    {
        // After the pieces are placed, stage serif 3 plays instead of the base wall dialogue.
        if (isSetTreeSheel)
        {
            LoadSetStageShortSerif(3);
        }
        else
        {
            base.St4BathWallSerif();
        }
    }

}
