/*
 * Shows the dialogue panel: a line of text, the speaker's name plate and face, and full-screen
 * event pictures. It registers on the EscapeGame singleton in Awake, fetches the managers in
 * Start, and then loads the label's starting text through SetText. Text either appears at once or,
 * in letter-by-letter mode, is revealed by TextUpdate each time ClassPerUpdate is called from
 * outside, using the timing that SetText stored. EnableUpSerif, the Adbance pair and DisableSerif
 * move the window, the talk buttons in BtnManager, the item-box lock and the static isConverSation
 * flag together, and afterHideSerifDelegate runs after each close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CharaName = GameTextData.CharaName;
using CharaFaceType = GameTextData.CharaFaceType;
using TextDispMode = GameTextData.TextDispMode;
using BtnName = EscapeGameData.BtnName;
using SoundSwitch = EscapeGameData.SoundSwitch;



/// <summary>ユーザーが直接描かれるセリフを処理するクラス</summary>
public class Character : MonoBehaviour
{
    //プロパティが公開されたもの
    protected BtnManager btnManager {get; set;}
    protected ItemManager itemManager {get; set;}
    protected GameManager gameManager {get; set;}
    protected UIManager UIManager { get; private set; }

    //フィールド
    [SerializeField]
    private GameData gameData;
    [SerializeField]
    private UI2DSprite shiho;
    [SerializeField]
    private UISprite face;
    private tk2dSprite eventFace;

    [SerializeField]
    private UISprite[] namePlate;
    [SerializeField]
    private UILabel[] nameLabel;

    [SerializeField]
    private UILabel wordsText;
    public GameObject words;

    //セリフを表示する際に一気に表示する場合の処理用の変数
    [SerializeField]
    private TextDispMode textDispMode;
    /// <summary>
    /// Seconds the current line takes to reveal. SetText sets it to length times
    /// intervalCharacterDisp, and ShowAllChar sets it to 0.
    /// </summary>
    private float timeShowDisp = 0f;
    [SerializeField, Range(0.001f, 0.3f)]
    private float intervalCharacterDisp;
    /// <summary>
    /// Copy of IsInterValMode taken in Start, so changing textDispMode afterwards does not change
    /// it.
    /// </summary>
    private bool isInterValMode = false;

    private List<SpriteRenderer> eventPicture = new List<SpriteRenderer>();

    #region プロパティ

    public GameData GameData
    {
        get { return gameData; }
    }

    public UI2DSprite ShihoImage
    {
        get{ return shiho; }
    }

    public UISprite Face
    {
        get { return face; }
    }


    public List<SpriteRenderer> EventPicture
    {
        get { return eventPicture; }
        set { eventPicture = value; }
    }

    public tk2dSprite EventFace
    {
        get { return eventFace; }
        set { eventFace = value; }
    }

    public UILabel WordsText
    {
        get { return wordsText; }
    }

    public TextDispMode TextDispMode
    {
        get { return textDispMode; }
    }

    /// <summary>現在描画しているセリフ</summary>
    private string CharaSerif { get; set; }
    /// <summary>現在描画している文字数</summary>
    private int CharLength { get; set; }
    /// <summary>時間経過の取得</summary>
    private float TimeElapsed { get; set;}
    /// <summary>表示した文字数を返す</summary>
    private int NowDispCharNo { get; set; }
    /// <summary>最後に表示していた文字の番号</summary>
    private int LastUpdateCharaNo { get; set; }
    /// <summary>文字が描かれ終わったか判定する</summary>
    public bool IsCompleteDispText
    {
        // True once the current time passes the reveal start plus the reveal length. A
        // 10-character line at 0.05 s per character started at 3.0 s completes after 3.5 s, and
        // after ShowAllChar it is true as soon as time passes the start.
        get
        {
            return Time.time > TimeElapsed + timeShowDisp;
        }
    }
	/// <summary>文字送り式かどうか判定を返す</summary>
	private bool IsInterValMode
	{
		get { return TextDispMode == TextDispMode.文字送り表示; }
	}
    /// <summary>セリフを表示しているかどうか判定する</summary>
    public bool isOnSerif { get; private set;}
    #endregion

    /// <summary>
    /// Registered in Awake so that BtnManager.Start can read it.
    /// </summary>
    void Awake()
    {
        Singleton<EscapeGameData.EscapeGame>.Instance.Character = this;
    }

    void Start()
    {
        if( !MyExtention.IsNull<EscapeGameData.EscapeGame>(Singleton<EscapeGameData.EscapeGame>.Instance) )
        {
            UIManager = Singleton<EscapeGameData.EscapeGame>.Instance.UIManager;
            btnManager = Singleton<EscapeGameData.EscapeGame>.Instance.BtnManager;
            itemManager = Singleton<EscapeGameData.EscapeGame>.Instance.ItemManager;
        }

        if(Singleton<GameManager>.Instance != null)
        {
            gameManager = Singleton<GameManager>.Instance;
        }

		// The mode is cached before SetText, which branches on it. The label's scene text becomes
		// the first line and is revealed like any other.
		isInterValMode = this.IsInterValMode;
		SetText( WordsText.text );
		NameLabelInit();
        
        // The window starts hidden even though the text has been loaded.
        words.SetActive(false);
    }

    /// <summary>テキストの更新処理を呼ぶ</summary>
    public void ClassPerUpdate()
    {
        // Does nothing in instant mode, since SetText already wrote the full text.
        if( isInterValMode == true )
        {
            TextUpdate();
        }
    }

    private void TextUpdate()
    {
        // The elapsed share of the reveal time is clamped to 0..1, multiplied by the length and
        // truncated. For 10 characters over 0.5 s with 0.2 s elapsed, this gives 0.4 × 10 = 4
        // characters. With timeShowDisp at 0, the division yields infinity once time has moved on,
        // which clamps to 1 and shows the full line.
        NowDispCharNo = (int)(Mathf.Clamp01((Time.time - TimeElapsed) / timeShowDisp) * CharLength);
        // Rewrites the label only when the count changes, so frames between letters leave it
        // untouched.
        if (NowDispCharNo != LastUpdateCharaNo &&
            NowDispCharNo >= 0)
        {
            WordsText.text = CharaSerif.Substring(0, NowDispCharNo);
            LastUpdateCharaNo = NowDispCharNo;
        }
    }

    /// <summary>テキストの途中時間を飛ばし最後まで表示させる </summary>
    public void ShowAllChar()
    {
        // Only the duration is reset. TextUpdate shows the whole line on its next call, and
        // IsCompleteDispText turns true.
        timeShowDisp = 0f;
    }

    /// <summary>登場キャラの取得 </summary>
    public CharaName VisibleCharacter { get; private set; }

    public void SetCharacter( CharaName _name )
    {
        // The face is chosen by display mode: the standing picture's face by default, or the event
        // picture's face after ShowEventPicture. The name plate and the onShowCharacter_delegate
        // hook follow.
        EscapeGameData.EscapeGame.ZoomUpAdSetting();

        if( viewCharaType == ViewCharaType.立ち絵 )
        {
            SetFace();
        }
        else if( viewCharaType == ViewCharaType.一枚絵 )
        {
            SetFaceOnPicture();
        }

        SetNamePlate(_name);

        if (onShowCharacter_delegate != null)
        {
            onShowCharacter_delegate();
        }
    }

    public bool IsShowShiho { get; private set; }

    public void ShowShiho()
    {
        //シホを表示する
        ActiveExtention.SetActive( ShihoImage, true );
        IsShowShiho = true;
    }

    public void HideShiho()
    {
        //シホを隠す
        ActiveExtention.SetActive( ShihoImage, false );
        IsShowShiho = false;
    }

    public System.Action onShowCharacter_delegate;

    /// <summary>
    /// Defaults to the first enum member, the standing picture, until ShowEventPicture switches it;
    /// ChangeModePicture switches it back.
    /// </summary>
    private ViewCharaType viewCharaType;

    public void ShowEventPicture()
    {
        // Switches music, blocks touches with the defence collider and hides the standing
        // character, then fades each event picture and the event face in. Inactive pictures are
        // activated first so their fade can be seen.
        AudioController.StopMusic();
        AudioController.PlayMusic("OP,st12の1枚絵,st20夕暮れ時");
        
        viewCharaType = ViewCharaType.一枚絵;

        ActiveExtention.VailCollider( UIManager.defenceCollier );
        HideShiho();

        IEnumerator ie = null;

        for (var i = 0; i < EventPicture.Count; i++)
        {
            if (ActiveExtention.ActiveSelf(EventPicture[i]) == false)
            {
                ActiveExtention.SetActive(EventPicture[i], true);
            }

            
            ie = MyEffect.AlphaFade(
                EventPicture[i], 
                0.8f, 
                255f, 
                delegate()
                {
                    // The delegates capture the variable ie itself rather than its value at this
                    // point, so when they run they pass whatever ie holds then.
                    Singleton<EscapeGameData.EscapeGame>.Instance.EndResetCoroutine( ie );
                }
            );

            StartCoroutine( ie );
        }
        
        ie = MyEffect.AlphaFade_tk2d(
            EventFace,
            0.8f,
            255f,
            delegate
            {
                Singleton<EscapeGameData.EscapeGame>.Instance.EndResetCoroutine( ie );
            }
        );
        
        StartCoroutine( ie );
    }

    public void ChangeModePicture()
    {
        viewCharaType = ViewCharaType.立ち絵;
    }

    public void HideEventPicture()
    {
        // Pictures fade out with no callback. Only the face fade's callback switches music and
        // deactivates the first picture, so EventPicture needs at least one entry. The standing
        // character, its face and the touch blocker are restored right away, not after the fade.
        IEnumerator ie = null;

        for (var i = 0; i < EventPicture.Count; i++)
        {
            ie = MyEffect.AlphaFade(EventPicture[i], 0.8f, 0f, null);
            StartCoroutine(ie);
        }
        
        ie = MyEffect.AlphaFade_tk2d(EventFace, 0.8f, 0f, delegate
        {
                AudioController.StopMusic();
                AudioController.PlayMusic("さわやかな光");

                ActiveExtention.SetActive(EventPicture[0], false);
                Singleton<EscapeGameData.EscapeGame>.Instance.EndResetCoroutine(ie);
        });
        
        StartCoroutine(ie);

        // ShowShiho must come before SetFace, which returns early while IsShowShiho is false.
        ShowShiho();
        SetFace();
        ActiveExtention.InVailCollider( UIManager.defenceCollier );
    }

    /// <summary>登場人物の振る舞い</summary>
    public CharaFaceType FaceType { get; set; }

    /// <summary>キャラの顔を設定する</summary>
    private void SetFace()
    {
        // Skips when the character is hidden or no face is set. The sprite name is the prefix plus
        // the enum member's name, so renaming a CharaFaceType member changes the sprite looked up.
        if (IsShowShiho == false) return;

        if( FaceType == CharaFaceType.none ) return;

        string name = string.Format("キャラ_{0}", FaceType.ToString());
        face.spriteName = name;
    }

    private void SetFaceOnPicture()
    {
        // Only applies in event-picture mode, and builds the event face sprite name from FaceType
        // the same way SetFace does.
        if ( viewCharaType != ViewCharaType.一枚絵 ) return;

        if( FaceType == CharaFaceType.none ) return;

        string name = string.Format("st12表情_{0}", FaceType.ToString());
        eventFace.SetSprite(name);
    }

    /// <summary>キャラクターのネームプレートを初期化する</summary>
    private void NameLabelInit()
    {
        // Indices 0 and 1 here must match the plates SetNamePlate shows for each CharaName.
        nameLabel[0].text = "俺";
        nameLabel[1].text = "紫穂";
    }




    /// <summary>必要なネームプレートの表示する</summary>
    private void SetNamePlate(CharaName _name)
    {
        // none hides both plates, and a name not handled below leaves the plates as they are.
        if ( _name == CharaName.none )
        {
            HideNamePlate(0);
            HideNamePlate(1);
        }
        else if ( _name == CharaName.紫穂 )
        {
            ShowNamePlate(1);
            HideNamePlate(0);
        }
        else if( _name == CharaName.俺 )
        {
            ShowNamePlate(0);
            HideNamePlate(1);
        }
    }

    /// <summary>キャラネームのプレートを表示する </summary>
    /// <param name="_no">セットする番号</param>
    private void ShowNamePlate(int _no)
    {
        if ( ActiveExtention.ActiveSelf(namePlate[_no]) == false )
        {
            ActiveExtention.SetActive(namePlate[_no], true );
        }
    }

    /// <summary>キャラネームのプレートを非表示にする </summary>
    /// <param name="_no">非表示にする番号</param>
    private void HideNamePlate(int _no)
    {
        if ( ActiveExtention.ActiveSelf(namePlate[_no]) == true )
        {
            ActiveExtention.SetActive(namePlate[_no], false );
        }
    }
    
    /// <summary>セリフのセットを行う</summary>
    /// <param name="_text">送られてくるセリフ</param>
    public void SetText( string _text )
    {
        // The label is cleared first. In letter mode, an empty line sets the length to 0 and keeps
        // the old timing; any other line resets the timing so the reveal starts now. In instant
        // mode the whole line is written at once.
        WordsText.text = string.Empty;
        CharaSerif = _text;

		if ( this.isInterValMode == true )
		{
		    var isOutText = ( _text == string.Empty | CharaSerif == string.Empty );
            if(isOutText) { CharLength = 0; return; }

        	CharLength = CharaSerif.Length;
	    	InitTextTimeAndCount();
		}
		else
		{
		    WordsText.text = CharaSerif;
		}
	}

    private void InitTextTimeAndCount()
    {
		// For example, 20 characters at 0.03 s each gives 0.6 s. Setting LastUpdateCharaNo to 0
		// lets TextUpdate write the first non-empty slice.
		timeShowDisp = CharLength * intervalCharacterDisp;
		TimeElapsed = Time.time;
		LastUpdateCharaNo = 0;
    }

    /// <summary>下部モーダルウィンドウを表示する</summary>
    /// <param name="_text">文字列</param>
    public void EnableUpSerif(string _text = "")
    {
        // Marks a line as up, shows the window, hides the bottom buttons through BtnManager, and
        // shows the talk close button with the words collider enabled. An empty argument keeps the
        // previous text.
        isOnSerif = true;

        if (words.activeSelf == false)
        {
            words.SetActive(true);
        }

        btnManager.DisableBtns();
        ActiveExtention.SetActive(btnManager.wordsClose, true);
        ActiveExtention.VailCollider(UIManager.wordsCollider);

        //セリフを表示を行うロジック
        //空文字の場合代入しない                              
        if (_text == string.Empty) return;

        SetText(_text);
    }

    /// <summary>
    /// セリフを表示させるかの条件のまとめ
    /// </summary>
    /// <returns></returns>
    private bool IsCheckTextWindowViewState()
    {
        //何らかのセリフ処理が入った時にセリフを表示させループに入るかの確認である
        var isDispSerif =
            EscapeGameData.EscapeGame.isZoomUp |
            EscapeGameData.EscapeGame.isItemZoomUp |
            EscapeGameData.EscapeGame.isConverSation |
            this.isOnSerif;

        return isDispSerif;
    }

    /// <summary>テキストウィンドウ表示のコントロールを行う</summary>
    public void TextWindowViewControler()
    {
        // The window stays up while any zoom, a conversation or a line is active, and is hidden
        // otherwise.
        if (IsCheckTextWindowViewState())
        {
            ShowTextWindow();
        }
        else if (IsCheckTextWindowViewState() == false)
        {
            HideTextWindow();
        }
    }

    /// <summary>会話用のテキストウィンドウを表示する </summary>
    private void ShowTextWindow()
    {
        if (words.activeSelf == false)
        {
            words.SetActive(true);
        }
    }

    /// <summary>会話用のテキストウィンドウを非表示にする</summary>
    private void HideTextWindow()
    {
        if (words.activeSelf)
        {
            words.SetActive(false);
        }
    }

    public void AdbanceText()
    {
        // Forwarded to the GameManager singleton as read at call time, not to the cached
        // gameManager.
        Singleton<GameManager>.Instance.AdbanceText();
    }

	/// <summary>
    /// 会話_先進むボタンのセット有効
    /// </summary>
	public void EnabledAdbanceBtn()
	{
	    // Swaps the close button for the advance button, locks the item box and sets the
	    // conversation flag; DisabledAdbanceBtn reverses all three.
	    ActiveExtention.SetActive(btnManager.wordsClose, false);
	    ActiveExtention.SetActive(btnManager.wordsAdbance, true);

	    itemManager.EnableItemBoxProtect();
	    EscapeGameData.EscapeGame.isConverSation = true;
	}

	public void DisabledAdbanceBtn()
	{
	    ActiveExtention.SetActive(btnManager.wordsClose, true);
	    ActiveExtention.SetActive(btnManager.wordsAdbance, false);

	    itemManager.DisableItemBoxProtect();
	    EscapeGameData.EscapeGame.isConverSation = false;
	}
	
    /// <summary>
    /// 会話用_閉じるボタンを押した際の処理
    /// </summary>
    public void DisableSerif()
    {
        // In a conversation, the window and close button go and the flag is cleared, but isOnSerif
        // and the words collider are left as they are. Otherwise an active line is closed through
        // DisableUpSerif. The after-hide hook runs in every case, even when nothing was open.
        if(EscapeGameData.EscapeGame.isConverSation == true )
        {
            EscapeGameData.EscapeGame.isConverSation = false;

            words.SetActive(false);
            ActiveExtention.SetActive(btnManager.wordsClose, false);
            itemManager.DisableItemBoxProtect();
        }
        else if (isOnSerif == true)
        {
            DisableUpSerif();
        }

        if (afterHideSerifDelegate != null)
        {
            afterHideSerifDelegate();
        }
    }

    /// <summary>
    /// 下部モーダルウィンドウを閉じるボタンのセットを行う
    /// </summary>
    public void DisableUpSerif()
    {
        // Does nothing while the window is already hidden, so isOnSerif keeps its value in that
        // case.
        if (words.activeSelf)
        {
            if(ActiveExtention.ActiveSelf(btnManager.wordsClose))
            {
                ActiveExtention.SetActive(btnManager.wordsClose, false);
            }

            words.SetActive(false);
            isOnSerif = false;

            ActiveExtention.InVailCollider(UIManager.wordsCollider);
        }
    }

    public System.Action afterHideSerifDelegate;

    
    private enum ViewCharaType
    {
        立ち絵,
        一枚絵
    }
}
