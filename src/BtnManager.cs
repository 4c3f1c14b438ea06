/*
 * Drives the bottom button bar of a room stage. It registers itself on the EscapeGame singleton in
 * Awake and sizes the buttons from PlayerPrefs. In Start it picks up Character, ItemManager and
 * UIManager from the same singleton, so those must have registered by then. BtnSetter is the
 * central switch: it reads the static zoom flags and Character.isOnSerif to show either the room
 * arrows or the close buttons, and the press handlers, the menu code and Character call it after
 * changing that state. Opening the menu hides the buttons, blocks touches behind it and may show
 * ads, and closing restores them through BtnSetter.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>ボトムUIパネルのボタン関係のクラス</summary>
public class BtnManager : UIManager
{
	private Character character;
	private UIManager uiManager;
	private ItemManager itemManager;
	private GameManager gameManager;

	/// <summary>
	/// Bottom buttons addressed by index. Entries 0 and 1 are left as they are in Start and are the
	/// pair HideArrowBtns hides. The arrow and close-button code index this array by casting
	/// BtnName values, so the inspector order must match that enum.
	/// </summary>
	public UI2DSprite[] btn;

    [SerializeField]
    private UI2DSprite btnMenu;
	public UI2DSprite wordsClose;
	public UI2DSprite wordsAdbance;

	//インアウトを行うバナーリンク
    [SerializeField]
    private GameObject[] jointBtns;
    /// <summary>
    /// Buttons removed on clear. DisableClearBtn fades only entry 0 and later hides all of them, so
    /// at least one entry must exist.
    /// </summary>
    [SerializeField]
	private UI2DSprite[] clearBtns;

    [SerializeField]
    private UIAnchor bottomUi;

    public UI2DSprite BtnMenu
	{
		get{ return btnMenu;}
    }

    public UI2DSprite[] ClearBtns
    {
        get { return clearBtns; }
    }

    /// <summary>
    /// Room numbers where each arrow may show. A linear search checks the current room, so for a
    /// room missing from a list EnableMoveArrowBtn hides that arrow.
    /// </summary>
    private int[] enabelLeftArrowRoom = new int[] { 0,1,2,3,4,5,6,7 };
    private int[] enabelRightArrowRoom = new int[] { 0,1,2,3,4,5,6,7 };
    /// <summary>
    /// Chance, as a percentage, of an interstitial when the menu opens. It is read once in Awake,
    /// and 0 turns it off (see ShowInterstitialAd).
    /// </summary>
    private int adShowRate;
    /// <summary>
    /// Registers before any Start runs, so other components can fetch this instance in their Start.
    /// Button sizing also happens here, before Start hides some of the buttons.
    /// </summary>
    protected override void Awake()
	{
		//最初に行う初期化
		Singleton<EscapeGameData.EscapeGame>.Instance.BtnManager = this;

        //広告が表示される確率をセットする
        adShowRate = PlayerPrefs.GetInt("inter_rate_menu", 0);

        //下UIのサイズをセットする
        SetBottomUIButtonSize();
	}

    /// <summary>
    /// Collects the shared managers from the singleton, which relies on them having registered in
    /// their own Awake. Outside a stage it stops here and leaves every button as placed in the
    /// scene. Inside a stage, every button but the first two is hidden along with both talk
    /// buttons, and the joint links are set for the ad mode.
    /// </summary>
    protected override void Start()
	{
		character = Singleton<EscapeGameData.EscapeGame>.Instance.Character;
		itemManager = Singleton<EscapeGameData.EscapeGame>.Instance.ItemManager;
		uiManager = Singleton<EscapeGameData.EscapeGame>.Instance.UIManager;

		if( EscapeGameData.EscapeGame.IsInStage == false) return;
		//Roomステージで表示させるUI要素
		for ( int i=0; i<btn.Length; i++ )
		{
			if( i == 0 || i == 1 )
			{
				//ストーリーのボタンとRoomのボタンは表示するので初期化しない
				continue;
			}

			ActiveExtention.SetActive(btn[i], false);
		}
		
		ActiveExtention.SetActive(wordsClose, false);
		ActiveExtention.SetActive(wordsAdbance, false);


        SetAdModePerJointBtnType();
	}

    /// <summary>
    /// With ads on, the links stay as placed in the scene. Without ads, jointBtns[0] is hidden and
    /// jointBtns[1] shown, so the array needs at least two entries.
    /// </summary>
    private void SetAdModePerJointBtnType()
    {
        if (AdManager.IsAd)
        {
            return;
        }

        jointBtns[0].SetActive(false);
        jointBtns[1].SetActive(true);
    }

    private void SetBottomUIButtonSize()
    {
        // Falls back to 65 when the key is missing. The same height goes to every bottom button
        // and to both talk buttons.
        var size = PlayerPrefs.GetInt("bottom_btn_size", 65);

        //下UIのサイズを変更する
        for(var i=0; i<btn.Length; i++)
        {
            btn[i].height = size;
        }

        wordsClose.height = size;
        wordsAdbance.height = size;
    }
    /// <summary>会話セリフの一時停止を解除するボタン</summary>
    public void OnPressWordsClose()
	{
		//文が終わっていない場合文を表示する
		if ( character.IsCompleteDispText == false )
		{
			// A press while a line is still typing out only finishes it: ShowAllChar zeroes the
			// reveal time so the whole line appears. A later press, once IsCompleteDispText is
			// true, takes the close path below.
			character.ShowAllChar();
			return;
		}

        // Zooms are released and the line hidden before BtnSetter runs, because BtnSetter reads
        // the zoom flags and isOnSerif to choose which buttons to show.
        EscapeGameData.EscapeGame.ZoomOutAdSetting();
        //ズーム系のボタン処理
        CloseUpGimmic();	

		//セリフを消す
		character.DisableSerif();
		//ボタンのセットをする
		BtnSetter();
	}

	/// <summary>
	/// Background zoom and item zoom are checked separately, so both are closed when both are on.
	/// </summary>
	private void CloseUpGimmic()
	{
		//現在背景ズーム中だったら背景のズームを解除する
		if( EscapeGameData.EscapeGame.isZoomUp == true )
		{
			Singleton<EscapeGameData.EscapeGame>.Instance.Room.ZoomClose(EscapeGameData.SoundSwitch.ON);
		}
		//現在アイテムズーム中だったらアイテムのズームを解除する
		if( EscapeGameData.EscapeGame.isItemZoomUp == true )
		{
			Singleton<EscapeGameData.EscapeGame>.Instance.Room.ZoomItemClose(EscapeGameData.SoundSwitch.ON);
		}
	}

	//クリア時のボタンの処理

	/// <summary>
	/// クリアするとボタンを消します
	/// </summary>
	public void DisableClearBtn()
	{
		// Fade length comes from PlayerPrefs, 0.8 seconds when unset.
		var fadeTime = PlayerPrefs.GetFloat("pushed_fade_time", 0.8f);
		
		// Both coroutines act on the first clear button only. The delegate given to the alpha fade
		// hides every clear button and then saves the game, while the colour fade's delegate does
		// nothing.
		IEnumerator fade = 
            MyEffect.AlphaFade( 
                clearBtns[0],
                fadeTime, 
                255f, 
                delegate()
				{
					for( int i=0; i<clearBtns.Length; i++ )
					{
						ActiveExtention.SetActive(clearBtns[i], false);
					}
					Singleton<EscapeGameData.EscapeGame>.Instance.EscapeGameSave.Save();
				}
			);
		
		IEnumerator color = MyEffect.ColorFade( 
			clearBtns[0], fadeTime, 255f, 255f, 255f, 
			delegate()
			{
				return;
			}
		);

        // Both coroutines start in the same frame and run side by side on this component.
        StartCoroutine(color);
        StartCoroutine(fade);
	}

	/// <summary>ズームアウトボタンを押した場合、ズームを終了させる</summary>
	public void OnPressZoomCloseBtn()
	{
		//イベント開始前にズームアップした場合の処理
		if(!MyExtention.IsNull<EscapeGameData.EscapeGame>(Singleton<EscapeGameData.EscapeGame>.Instance))
		{
			// Runs only when the EscapeGame singleton exists. OneTimeFilter(0.2f) is called before
			// the zoom is closed with sound on.
			Singleton<EscapeGameData.EscapeGame>.Instance.UIManager.OneTimeFilter(0.2f);
			Singleton<EscapeGameData.EscapeGame>.Instance.Room.ZoomClose(EscapeGameData.SoundSwitch.ON);
		}
	}

	/// <summary>プレイヤーの持っているアイテム画像を消す</summary>
	public void OnPressItemZoomCloseBtn()
	{
		if(!MyExtention.IsNull<EscapeGameData.EscapeGame>(Singleton<EscapeGameData.EscapeGame>.Instance))
		{
			// Same guard and order as OnPressZoomCloseBtn, but closes the item zoom instead.
			Singleton<EscapeGameData.EscapeGame>.Instance.UIManager.OneTimeFilter(0.2f);
			Singleton<EscapeGameData.EscapeGame>.Instance.Room.ZoomItemClose(EscapeGameData.SoundSwitch.ON);
		}
	}

	public void OnPressLeftArrow()
	{
		// Guarded on Room so presses before a room exists do nothing. The direction reaches
		// Room.ArrowMove as the string "Left", and the right arrow passes "Right" the same way.
		if( !MyExtention.IsNull<Room>(Singleton<EscapeGameData.EscapeGame>.Instance.Room) )
		{
			Singleton<EscapeGameData.EscapeGame>.Instance.Room.ArrowMove("Left");
		}
	}
	
	public void OnPressRightArrow()
	{
		//インスタンス生成前の処理を通過させる
		if(!MyExtention.IsNull<Room>(Singleton<EscapeGameData.EscapeGame>.Instance.Room))
		{
			Singleton<EscapeGameData.EscapeGame>.Instance.Room.ArrowMove("Right");
		}
	}

	/// <summary>ズーム状態によってボタンを表示非表示を切り替えるメソッドを呼びます</summary>
	public void BtnSetter()
	{		
		//ゲーム状態にいない場合はボタンに関するメソッドを通過
		if (EscapeGameData.EscapeGame.IsInStage == false) return;

		// The three flags decide the layout. No zoom and no line shows the arrows, subject to the
		// room lists. Any zoom switches to the close buttons. A line with no zoom matches neither
		// branch, so the buttons stay as EnableUpSerif left them.
		var zoomup        = EscapeGameData.EscapeGame.isZoomUp;
		var itemZoomup    = EscapeGameData.EscapeGame.isItemZoomUp;
		var isOnSerif     = Singleton<EscapeGameData.EscapeGame>.Instance.Character.isOnSerif;

		//セリフが表示されているともしくはなんらかのズーム状態の場合は
		//ルームの矢印を押せないようにするために矢印ボタンの非表示
		//ズーム状態の終了ボタンを表示
		//それ以外の場合は矢印ボタンを表示
		if ( zoomup == false &&
		     itemZoomup == false &&
		     isOnSerif == false)
		{
			EnableMoveArrowBtn();
		}
		else if( zoomup == true ||
		         itemZoomup == true)
		{
			VisibleControlCloseBtn();
		}
	}

	/// <summary>ダイアログ表示の妨げになるボタンを消す</summary>
	public void DisableBtns()
	{
		// Hides every bottom button and the talk close button, but not the advance button. Buttons
		// already hidden are skipped.
		for(int i=0; i<btn.Length;i++)
		{
			if( btn[i].gameObject.activeSelf == true )
			{
				ActiveExtention.SetActive(btn[i], false);
			}
		}
		
		if ( ActiveExtention.ActiveSelf(wordsClose) == true )
		{
			ActiveExtention.SetActive(wordsClose, false);
		}
	}

	/// <summary>ルーム移動の矢印ボタンを消す </summary>
	public void HideArrowBtns()
	{
		// Hides the first two entries of btn directly, without the active check used elsewhere.
		for (int i = 0; i < 2; i++)
		{
			btn[i].gameObject.SetActive(false);
		}
	}

	//矢印だけ別メソッドにしている

	/// <summary>ルーム移動の矢印ボタンを移動可能かのセットにより、使えるようにする</summary>
	private void EnableMoveArrowBtn()
	{
		//左矢印なら
		if ( !ActiveExtention.ActiveSelf(btn[(int)EscapeGameData.BtnName.btnLeft]) 
		   && IsRoomEnableLeftArrow() == true)
		{
			// Each arrow changes only when its state differs from what the room list allows:
			// hidden and allowed turns on, shown and not allowed turns off, and anything else is
			// left alone.
			ActiveExtention.SetActive(btn[(int)EscapeGameData.BtnName.btnLeft], true);
		}
		else if( ActiveExtention.ActiveSelf(btn[(int)EscapeGameData.BtnName.btnLeft]) 
		        && IsRoomEnableLeftArrow() == false )
		{
			ActiveExtention.SetActive(btn[(int)EscapeGameData.BtnName.btnLeft], false);
		}
		
		//右矢印なら
		if ( !ActiveExtention.ActiveSelf(btn[(int)EscapeGameData.BtnName.btnRight]) 
		   && IsRoomEnableRightArrow() == true)
		{
			ActiveExtention.SetActive(btn[(int)EscapeGameData.BtnName.btnRight], true);
		}
		else if ( ActiveExtention.ActiveSelf(btn[(int)EscapeGameData.BtnName.btnRight]) 
		          && IsRoomEnableRightArrow() == false)
		{
			ActiveExtention.SetActive(btn[(int)EscapeGameData.BtnName.btnRight], false);
		}
	}

	/// <summary>ルーム移動が可能な場所か判定します</summary>
	/// <returns><c>true</c>可能な場合 <c>false</c> 不可能 </returns>
	private bool IsRoomEnableLeftArrow()
	{
		// Reads the current room from the Room singleton, so Room must exist when BtnSetter
		// reaches here. For example, room 3 is in the list and returns true, while room 8 is not
		// and returns false.
		var roomNo = Singleton<EscapeGameData.EscapeGame>.Instance.Room.RoomNo;

		for( int i=0; i < enabelLeftArrowRoom.Length; i++ )
		{
			if( roomNo == enabelLeftArrowRoom[i] )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>ルーム移動が可能な場所か判定します</summary>
	/// <returns><c>true</c>可能な場合 <c>false</c> 不可能 </returns>
	private bool IsRoomEnableRightArrow()
	{
		// Same search as IsRoomEnableLeftArrow, against the right-arrow list.
		var roomNo = Singleton<EscapeGameData.EscapeGame>.Instance.Room.RoomNo;

		for ( int i = 0; i < enabelRightArrowRoom.Length; i++ )
		{
			if ( roomNo == enabelRightArrowRoom[i] )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>ズームアウトの有効化されているならアクティブにする</summary>
	private void VisibleControlCloseBtn()
	{
		// Each of the three close buttons decides its own visibility. With both zooms on, both
		// zoom close buttons can show, and the talk close button is hidden during any zoom.
		VisibleControlZoomCloseBtn();
		VisibleControlItemZoomCloseBtn();
		VsibleControlWordCloseBtn();
	}

	/// <summary>背景ズームを終了するためのボタンの表示、非表示 </summary>
	private void VisibleControlZoomCloseBtn()
	{
		int closeBtnNo = EscapeGameData.EscapeGame.GetIntEnum( EscapeGameData.BtnName.btnUpClose );
		
		if(IsShowStateZoomCloseBtn() == true)
		{
			ActiveExtention.SetActive(btn[closeBtnNo], true);
		}
		else
		{
			ActiveExtention.SetActive(btn[closeBtnNo], false);
		}
	}

	/// <summary>アイテムズームを終了するたメノボタンの表示、非表示</summary>
	private void VisibleControlItemZoomCloseBtn()
	{
		int itemCloseBtnNo = EscapeGameData.EscapeGame.GetIntEnum( EscapeGameData.BtnName.btnItemClose );
		
		if(IsShowStateItemZoomCloseBtn() == true)
		{
			ActiveExtention.SetActive(btn[itemCloseBtnNo], true);
		}
		else
		{
			ActiveExtention.SetActive(btn[itemCloseBtnNo], false);
		}
	}

	/// <summary>次の文へすすめるボタンの表示、非表示</summary>
	private void VsibleControlWordCloseBtn()
	{
		if(IsShowStateWordCloseBtn() == true)
		{
			ActiveExtention.SetActive(wordsClose, true);
		}
		else
		{
			ActiveExtention.SetActive(wordsClose, false);
		}
	}

	/// <summary>
	/// ズームアウトＵＩを表示する状態をbool値で返します
	/// </summary>
	/// <returns><c>ture</c>・・・表示 <c>false</c>・・・非表示 </returns>
	private static bool IsShowStateZoomCloseBtn()
	{
		return EscapeGameData.EscapeGame.isZoomUp;
	}

	/// <summary>
	/// アイテムズーム閉じるボタンを表示する状態をbool値で返します
	/// </summary>
	/// <returns><c>ture</c>・・・表示 <c>false</c>・・・非表示 </returns>
	private static bool IsShowStateItemZoomCloseBtn()
	{
		//アイテムのズームよりも会話中のズームが優先されているために隠す
		if ( EscapeGameData.EscapeGame.isConverSation == true)
		{
			// During a conversation the item close button stays hidden even when item zoom is on.
			return false;
		}
		return EscapeGameData.EscapeGame.isItemZoomUp;
	}

	/// <summary>
	/// セリフを閉じるボタンを表示する状態にあるかを判定をする
	/// </summary>
	/// <returns><c>ture</c>・・・表示 <c>false</c>・・・非表示 </returns>
	private static bool IsShowStateWordCloseBtn()
	{
		// The non-short-circuit & evaluates all three terms every time. The result is true only
		// when a line is up and neither zoom is active.
		var isDisplayCloseBtn =
			Singleton<EscapeGameData.EscapeGame>.Instance.Character.isOnSerif
				& !EscapeGameData.EscapeGame.isZoomUp
				& !EscapeGameData.EscapeGame.isItemZoomUp;

		return isDisplayCloseBtn;
	}

	public void OnOpenMenu()
	{
		MenuDisp(true);
	}

	public void OnCloseMenu()
	{
		MenuDisp(false);
	}

	/// <summary>メニューを開いていることを判定する</summary>
	public bool isEnableMenu
	{
		get ;
		private set ;
	}

	private void ShowInterstitialAd()
	{
		if ( MyExtention.IsNull<AdManager>(Singleton<AdManager>.Instance) == true ) return;

		if (adShowRate == 0) return;

        // Random.Range with int bounds returns 0 to 99, and the ad shows when the draw is below
        // the rate. A rate of 30 shows it for draws 0 to 29, about 30 percent of opens, and 100 or
        // more shows it every time.
        var rate = UnityEngine.Random.Range(0, 100);

		if (rate < adShowRate)
		{
			Singleton<AdManager>.Instance.NendInterstitialShow();
		}
	}

	/// <summary>メニューの表示</summary>
	/// <param name="_disp"><c>true</c>・・・表示 <c>false</c>・・・非表示 </param>
	private void MenuDisp(bool _disp)
	{
		//メニューボタンのコライダーをtrueにする
		uiManager.menuCollider.collider.enabled = _disp;

		//true => メニュー画面表示
		//false => メニュー画面非表示
		uiManager.menu.SetActive(_disp);

        // The sound plays both when opening and when closing.
        AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");

		//表示するのであればtrue!
		if ( _disp )
		{
            // When opening, the rectangle ad replaces icons and banner, and the bottom buttons and
            // talk close button are hidden. The text window is then re-evaluated, the blocking
            // collider goes on, and the menu button stops taking touches until closing re-enables
            // it.
            isEnableMenu = _disp;

            //レクタングル広告を表示する
            if ( AdManager.IsAd && Singleton<AdManager>.Instance != null )
            {
                Singleton<AdManager>.Instance.RectangleShow("レクタングル");

				Singleton<AdManager>.Instance.IconHide(new string[0]);
				Singleton<AdManager>.Instance.BannerHide(string.Empty);
            }

			//ボタン無効化
			DisableBtns();

			//テキストウィンドウを閉じる処理
			character.TextWindowViewControler();


            //HIDEさせてしまうために押せないようにする
			ActiveExtention.VailCollider(defenceCollier);
			
			//メニューが押せないようにする
			ActiveExtention.InVailCollider(btnMenu);

            // The interstitial is rolled on every open, after the menu is already shown.
            ShowInterstitialAd();
		}
		else //メニューを閉じる場合
		{
            // When closing, the ads are swapped back and the menu button takes touches again only
            // after 0.2 seconds. Invoke finds EnableMenuBtn by its name, so renaming that method
            // breaks this call.
            isEnableMenu = _disp;

            //レクタングル広告を消す
            if (AdManager.IsAd && Singleton<AdManager>.Instance != null)
            {
                Singleton<AdManager>.Instance.RectangleHide("レクタングル");

				Singleton<AdManager>.Instance.IconShow(new string[0]);
				Singleton<AdManager>.Instance.BannerShow("下段バナー");
			}

			//メニュータッチ判定をだして押せるようにするのを0.2秒待たせる
			Invoke("EnableMenuBtn", 0.2f);
			//メニュー以外にタッチ判定を出さない
			ActiveExtention.InVailCollider(defenceCollier);

			//テキストウィンドウを更に閉じる
			character.TextWindowViewControler();

			//戻った場合ボタンを表示状態にする
			//WordCloseが見切れているために
			if (character.isOnSerif &&
			    !ActiveExtention.ActiveSelf(wordsAdbance))
			{
				// DisableBtns hid the talk close button when the menu opened, so it is brought
				// back while a line is still up, unless the advance button is showing in its
				// place.
				ActiveExtention.SetActive(wordsClose, true);
			}

			//テキストUI以外を消す
			BtnSetter();
		}
	}

	/// <summary>メニューボタンにタッチ判定を出す</summary>
	private void EnableMenuBtn()
	{
		ActiveExtention.VailCollider(btnMenu);
	}

	/// <summary>ボタンに関する無効化</summary>
	public void InVaildBtns()
	{
		// Only buttons active at this moment are made unusable. A button shown later stays usable,
		// and VaildBtns likewise touches only the buttons active when it is called.
		for(int i=0; i<btn.Length; i++)
		{
			if( ActiveExtention.ActiveSelf(btn[i]) )
			{
				ActiveExtention.Invaild(btn[i]);
			}
		}
		
		if ( ActiveExtention.ActiveSelf(wordsClose) )
		{
			ActiveExtention.Invaild(wordsClose);
		}

		if ( ActiveExtention.ActiveSelf(wordsAdbance) )
		{
			ActiveExtention.Invaild(wordsAdbance);
		}
	}

	/// <summary>ボタンに関する有効化</summary>
	public void VaildBtns()
	{
		for(int i=0; i<btn.Length; i++)
		{
			//ダイアログを表示するGameObjectをアクティブにする
			if( ActiveExtention.ActiveSelf(btn[i]) )
			{
				ActiveExtention.Vaild(btn[i]);
			}
		}
		
		//ダイアログを表示するGameObjectをアクティブにする
		if ( ActiveExtention.ActiveSelf(wordsClose) )
		{
			ActiveExtention.Vaild(wordsClose);
		}
		//ダイアログを表示するGameObjectをアクティブにする
		if ( ActiveExtention.ActiveSelf(wordsAdbance) )
		{
			ActiveExtention.Vaild(wordsAdbance);
		}
	}

	/// <summary>
	/// メニューとボタール操作の関係の振る舞いを行うメソッド
	/// </summary>
	public void InVailUIBtns()
	{
		// Pairs with VailUIBtns: the bottom buttons, the item box and the menu button are locked
		// together here, and VailUIBtns unlocks the same three.
		InVaildBtns();
		itemManager.EnableItemBoxProtect();
		ActiveExtention.Invaild(btnMenu);
	}

	/// <summary>
	/// メニューとボタール操作の関係の振る舞いを行うメソッド
	/// </summary>
	public void VailUIBtns()
	{
		VaildBtns();
		itemManager.DisableItemBoxProtect();
		ActiveExtention.Vaild(btnMenu);
	}
}
