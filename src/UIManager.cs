/*
 * Holds the in-stage UI and registers itself as EscapeGame's UIManager in Awake, where it also
 * activates every inActivs object and collects the RoomName labels. In a stage, Start sets the
 * room label at once. 0.1 s later, LoadDefaultStage picks menu, joint and the other objects out of
 * inActivs, draws the stage number, hides menu and joint, starts DisableJoint and places bottomUI.
 * The rest shows or hides the choose window, answer input and fades, and forwards answers to
 * GameManager; scene changes, hints and defence colliders are handled in UIManager_Movement.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EscapeGameData;

public partial class UIManager : MonoBehaviour
{
    #region 表示管理
    // ゲーム開始時に表示/非表示を指定する配列
    [SerializeField]
    private GameObject[] inActivs;
    /// <summary>
    /// Members index inActivs (UIManager_Movement casts them to int), so the Inspector array must
    /// follow this order and hold at least nine entries, with hint at index 8.
    /// </summary>
    public enum InActive
    {
        toolBar,
        joint,
        menu,
        menuCollider,
        wordsCollider,
        fadeAnime,
        defenceCollider,
        itemMemory,
        hint
    }

    /// <summary>
    /// ゲーム開始時に表示/非表示を指定する配列の中身を呼び出す関数
    /// </summary>
    public GameObject[] InActivs
    {
        get
        {
            return inActivs;
        }
    }

    #endregion

    #region ullTime防止用
    bool Screenchenge { get; set; }
    #endregion

    #region ChangeSprite(成功と失敗時のスプライト)
    Character Character { get; set; }

    #endregion

    #region 回答の防御用コライダー
    public tk2dSprite defenceCollier;
    public UISprite uIDefenceCollider;
    #endregion

    #region View_UI
    [SerializeField]
    UIAnchor topUI;
    [SerializeField]
    UIAnchor bottomUI;

    public UIAnchor TopUI { get { return topUI; } }
    public UIAnchor BottomUI { get { return bottomUI; } }

    [NonSerialized]
    public GameObject menuCollider;
    [NonSerialized]
    public GameObject wordsCollider;

    [NonSerialized, HideInInspector]
    public GameObject menu;
    [NonSerialized, HideInInspector]
    public GameObject joint;

    #endregion

    #region ヒント機能用の変数

    [SerializeField]
    AdWebViewMenu hintView;
    GameObject hint;

    #endregion

    #region StageRead表記変換用
    [SerializeField]
    UISprite[] jointStageNo;
    [SerializeField]
    UISprite[] menuStageNo;
    #endregion

    #region ステージの変異用
    /// <summary>
    /// もし使わなかったらここをnullにすること
    /// </summary>
    [SerializeField]
    public UISprite fadeAnime;
    #endregion

    #region RoomTransform用
    [SerializeField]
    UILabel locationLabel;
    List<string> roomName = new List<string>();
    #endregion

    #region 答えの入力
    [SerializeField]
    GameObject uiInput;
    [SerializeField]
    UIInput playerInput;
    [SerializeField]
    UI2DSprite inputOkBtn;
    public UIInput PlayerInput { get { return playerInput; } }
    public UI2DSprite InputOkBtn { get { return inputOkBtn; } }
    #endregion

    #region 選択用ウィンドウ
    [SerializeField]
    UIPanel choosingWindow;
    [SerializeField]
    UISprite[] chooseBtn;
    [SerializeField]
    UILabel[] chooseLabel;

    public UIPanel ChoosingWindow { get { return choosingWindow; } }
    public UISprite[] ChooseBtn { get { return chooseBtn; } }
    public UILabel[] ChooseLabel { get { return chooseLabel; } }
    #endregion

    #region 初期化場所
    /// <summary>
    /// 読み込み場所は必要な場所が増えたときにあくします。
    /// </summary>
    protected virtual void Awake()
    {
        // Registering in Awake sets the instance before other objects' Start runs, such as
        // SelectManager reading fadeAnime from it.
        Singleton<EscapeGame>.Instance.UIManager = this;
        Avtivation();
        MakeRoomNamePlate();
    }

    /// <summary>
    /// 読み込まれる前に表示/非表示を決める関数
    /// 表示と非表示を決めないとバグを起こすためすべてのゲームオブジェクトを取得する。
    /// </summary>
    private void Avtivation()
    {
        // Null entries are skipped and nothing is deactivated here; SetStageNo hides menu and
        // joint again later.
        for (int i = 0; i < inActivs.Length; i++)
        {
            if (inActivs[i] != null)
            {
                if (!inActivs[i].activeSelf)
                {
                    inActivs[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// RoomNo表示のためのStringの配列を作る。
    /// </summary>
    void MakeRoomNamePlate()
    {
        // Enum.GetNames lists names in order of their values, so roomName[i] matches RoomNo only
        // when RoomName's values run 0, 1, 2 and so on.
        foreach (string roomLabel in Enum.GetNames(typeof(RoomName)))
        {
            roomName.Add(roomLabel);
        }
    }

    /// <summary>
    /// 一番最初に実行される函数仮想関数(override start)
    /// ゲーム開始時にステージがないならば無視する(タイトルとかセレクト画面で実行するため)
    /// </summary>
    protected virtual void Start()
    {
        if (!EscapeGame.IsInStage) return;
        // Invoke finds the method by name, so renaming LoadDefaultStage breaks this without a
        // compile error; SetLocationName below runs before it.
        Invoke("LoadDefaultStage", 0.1f);
        SetLocationName();
    }

    /// <summary>
    /// 上位クラスでStart(ステージ開始時に反応させたい処理)
    /// </summary>
    protected virtual void PerUIStart() { }

    void HintOff()
    {
        // hint is assigned only in LoadDefaultStage, so that method must have run first.
        hint.SetActive(false);
    }

    /// <summary>
    /// スタートボタンで扉を通過して表示するステージのイベントセットアップ
    /// 内容はゲーム開始時にするべき初期化関数
    /// </summary>
    void LoadDefaultStage()
    {
        Character = EscapeGame.Instance.Character;
        menu = inActivs[EscapeGame.GetIntEnum(InActive.menu)];
        joint = inActivs[EscapeGame.GetIntEnum(InActive.joint)];
        menuCollider = inActivs[EscapeGame.GetIntEnum(InActive.menuCollider)];
        wordsCollider = inActivs[EscapeGame.GetIntEnum(InActive.wordsCollider)];
        hint = inActivs[EscapeGame.GetIntEnum(InActive.hint)];
        SetStageNo();
        StartCoroutine("DisableJoint");
        SetBottomUIPos();
    }

    void SetBottomUIPos()
    {
        // The stored toolpos value is raised by 100, so the default of 10 gives bottomUI a y pixel
        // offset of 110.
        int toolOffset = PlayerPrefs.GetInt("toolpos", 10);
        bottomUI.pixelOffset.y = toolOffset + 100;
    }
    #endregion

    #region 問題読み込み場所

    string CreateName(int _no, int _order)
    {
        // For example, (3, 2) gives "StNo3_2".
        return "StNo" + _no + "_" + _order;
    }
    #endregion

    #region ジョイントを消す処理
    IEnumerator DisableJoint()
    {
        yield return new WaitForSeconds(0.2f);
        // Runs after the 0.2 s wait. When the fade ends, DisableDefece switches the defence
        // colliders off and fadeAnime gets InVailCollider.
        StartCoroutine(MyEffect.AlphaFade(fadeAnime, 1.5f, 0, () =>
        {
            DisableDefece();
            fadeAnime.InVailCollider();
        }));
    }
    #endregion

    #region Effect
    public void StartFadeEffect(UISprite _sprite, float _time = 1f)
    {
        if (!_sprite.gameObject.activeSelf)
        {
            _sprite.gameObject.SetActive(true);
        }
        StartCoroutine(MyEffect.AlphaFade(_sprite, _time, 0, () =>
        {
            if (_sprite.collider != null)
            {
                _sprite.collider.enabled = false;
            }
            if (_sprite.collider2D != null)
            {
                _sprite.collider2D.enabled = false;
            }
        }));
    }

    public void EndFadeEffect(UISprite _sprite, float _time = 1f)
    {
        if (!_sprite.gameObject.activeSelf)
        {
            _sprite.gameObject.SetActive(true);
        }
        // Colliders are turned on before the fade starts, while StartFadeEffect turns them off
        // only after its fade finishes.
        if (_sprite.collider != null)
        {
            _sprite.collider.enabled = true;
        }
        if (_sprite.collider2D != null)
        {
            _sprite.collider2D.enabled = true;
        }

        StartCoroutine(MyEffect.AlphaFade(_sprite, _time, 255));
    }
    #endregion

    #region Textの数字をStageへ変換する関数
    void SetStageNo()
    {
        if (!EscapeGame.IsInStage)
        {
            menu.SetActive(false);
            joint.SetActive(false);
            return;
        }

        // Index 0 holds the ones digit and index 1 the tens; below 10 only index 0 is set.
        if (EscapeGame.NowStageNo < 10)
        {
            menuStageNo[0].spriteName = PublicMethod.StringBuild("menu_数字_" + EscapeGame.NowStageNo);
            jointStageNo[0].spriteName = PublicMethod.StringBuild("menu_数字_" + EscapeGame.NowStageNo);
        }
        else if (EscapeGame.NowStageNo >= 10)
        {
            int firstNo = 0;
            int secoundNo = 0;
            string stageNo = EscapeGame.NowStageNo.ToString();
            // For 12, Substring(1) gives "2" for index 0 and Substring(0, 1) gives "1" for index
            // 1; a failed parse leaves 0.
            int.TryParse(stageNo.Substring(1), out firstNo);
            int.TryParse(stageNo.Substring(0, 1), out secoundNo);

            menuStageNo[1].spriteName = PublicMethod.StringBuild("menu_数字_" + secoundNo);
            menuStageNo[0].spriteName = PublicMethod.StringBuild("menu_数字_" + firstNo);
            jointStageNo[1].spriteName = PublicMethod.StringBuild("menu_数字_" + secoundNo);
            jointStageNo[0].spriteName = PublicMethod.StringBuild("menu_数字_" + firstNo);
        }

        // Both are hidden after their numbers are set, having been made active by Avtivation.
        menu.SetActive(false);
        joint.SetActive(false);
    }
    #endregion

    #region ChangeRoomPlate

    public void SetLocationName()
    {
        if (!EscapeGame.IsInStage)
        {
            return;
        }
        locationLabel.text = roomName[EscapeGame.Instance.Room.RoomNo];
    }

    #endregion

    #region 選択用ウィンドウ系メソッド
    public void ShowChooseWindow()
    {
        if (!choosingWindow.ActiveSelf())
        {
            choosingWindow.SetActive();
        }
    }

    public void HideChooseWindow()
    {
        if (choosingWindow.ActiveSelf())
        {
            choosingWindow.SetActive(false);
        }
    }

    void SetChooseLabel(string _textA, string _textB)
    {
        // Both arrays need at least two entries, one per choice.
        chooseLabel[0].text = _textA;
        chooseLabel[1].text = _textB;
    }

    void SetChooseBtnColor(Color _toBtn0, Color _toBtn1)
    {
        chooseBtn[0].color = _toBtn0;
        chooseBtn[1].color = _toBtn1;
    }

    public void SendChooseAnswer()
    {
        string answerName = UIEventTrigger.current.name;
        // Button names carry the answer number after ChooseAnswer, so ChooseAnswer1 gives 1; any
        // other suffix makes int.Parse throw a FormatException.
        int answerNo = int.Parse(answerName.Replace("ChooseAnswer", string.Empty));

        if (!GameManager.Instance.IsNull())
        {
            Singleton<GameManager>.Instance.AnswerCheckChoose(answerNo);
        }
    }
    #endregion

    #region 入力できるようにする場所
    /// <summary>
    /// Shows the answer input together with defenceCollier; DisableInput undoes both in the same
    /// order.
    /// </summary>
    public void EnableUIInput()
    {
        if (!uiInput.activeSelf)
        {
            uiInput.SetActive(true);
        }
        if (!defenceCollier.ActiveSelf())
        {
            defenceCollier.SetActive();
        }
        defenceCollier.VailCollider();
    }

    public void DisableInput()
    {
        if (uiInput.activeSelf)
        {
            uiInput.SetActive(false);
        }
        if (defenceCollier.ActiveSelf())
        {
            defenceCollier.SetActive(false);
        }
        defenceCollier.InVailCollider();
    }

    public void SetLimitCharacter(int _limitNo)
    {
        playerInput.characterLimit = _limitNo;
    }

    public void InvailInput()
    {
        // Only the colliders of the input field and the OK button change; uiInput itself stays
        // active.
        playerInput.InVailCollider();
        inputOkBtn.InVailCollider();
    }


    #endregion

    #region 単語の判定補助
    public void AnswerCheckWord()
    {
        if (!EscapeGame.Instance.IsNull())
        {
            EscapeGame.Instance.GameManager.AnswerCheckWord();
        }
    }
    #endregion

}
