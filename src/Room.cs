/*
 * Moves the view between rooms and shows close-up zoom views by relocating child objects instead
 * of enabling them. Rooms, gimmick zooms and item zooms are the direct children of this object,
 * zoomParent and itemZoomParent, and Awake stores their start positions in matching lists. A room
 * change swaps positions so the target room sits at the origin, and arrow moves cycle through room
 * numbers 0 to 7. Gimmick zooms are pushed onto a name stack so closing one can reopen the
 * previous one, while an item zoom can sit over a gimmick zoom by hiding zoomParent until it
 * closes. The flags EscapeGame.isZoomUp and isItemZoomUp record what is open, and the
 * after-delegates let other code react to each change.
 */
using UnityEngine;
using System.Collections.Generic;
using EscapeGameData;

public class Room : Singleton<Room> {



    UIManager uiManager;
    BtnManager btnManager;
    Character character;


    [SerializeField]
    GameObject zoomParent;

    public int RoomNo { get; set; }

    public int PreRoomNo { get; set; }

    List<GameObject> roomObject = new List<GameObject>();
    List<Vector3> roomPos = new List<Vector3>();



    List<GameObject> zoomObject = new List<GameObject>();
    List<Vector3> zoomObjectPos = new List<Vector3>();


    public GameObject ZoomParent {
        get {
            return zoomParent;
        }
    }

    public string GimmicUpName { get; private set; }


    [SerializeField]
    GameObject itemZoomParent;

    public GameObject ItemZoomParent { get { return itemZoomParent; } }

    public string GimmicItemUpName { get; private set; }

    List<GameObject> itemZoomObject = new List<GameObject>();
    List<Vector3> itemZoomObjectPos = new List<Vector3>();


    /// <summary>
    /// Stack of opened gimmick zoom names indexed by gimmicUpCount. Index 0 is never written; the
    /// first zoom goes to index 1.
    /// </summary>
    string[] registerGimmicUpName = new string[4];
    

    /// <summary>
    /// Optional callbacks, each invoked at the end of the matching move, open or close when
    /// non-null.
    /// </summary>
    public System.Action afterMoveDelegate = null;
    public System.Action afterUpDelegate = null;
    public System.Action afterUpCloseDelegate = null;
    public System.Action afterItemUpDelegate = null;
    public System.Action afterItemUpCloseAction = null;







    void Awake() {
        RoomInit(); 
    }

    void RoomInit() {
        RoomNo = 0;
        GimmicUpName = GimmicItemUpName = string.Empty;
        GetRoomObject();
        GetZoomObject();
        GetItemZoomObject();
    }

    /// <summary>
    /// Each child of this object is a room whose list index is its room number, and roomPos keeps
    /// where it started. roomPos[0] later serves as the anchor for placing zoom objects.
    /// </summary>
    void GetRoomObject() {
        int length = this.transform.childCount;
        for(int i = 0;i < length;i++) {
            roomObject.Add(transform.GetChild(i).gameObject);
            roomPos.Add(roomObject[i].transform.localPosition);
        }
    }

    void GetZoomObject() {
        int length = zoomParent.transform.childCount;
        for(int i = 0;i < length;i++) {
            zoomObject.Add(zoomParent.transform.GetChild(i).gameObject);
            zoomObjectPos.Add(zoomObject[i].transform.localPosition);
        }
    }


    void GetItemZoomObject() {

		int length = itemZoomParent.transform.childCount;

        for (int i = 0; i < length; i++) {
            itemZoomObject.Add(itemZoomParent.transform.GetChild(i).gameObject);
            itemZoomObjectPos.Add(itemZoomObject[i].transform.localPosition);
        }
    }



    void Start() {
        Singleton<EscapeGame>.Instance.Room = this;
        uiManager = Singleton<EscapeGame>.Instance.UIManager;
        btnManager = Singleton<EscapeGame>.Instance.BtnManager;
        character = Singleton<EscapeGame>.Instance.Character;

    }


    /// <summary>
    /// Right、Leftを判別してそっち方向に移動してもらいます
    /// </summary>
    public void ArrowMove(string _vectol) {
        // The current room is read from Session rather than RoomNo. For example, Right from room 7
        // gives 8, which ControlRoomNo wraps to 0. A direction other than "Right" or "Left" leaves
        // RoomNo as it was.
        int preStage = Session.GetInt("部屋番号",0);//今いるラベルNoを代入


        if (_vectol == "Right") {   //→が押されたら
            RoomNo = preStage + 1;  //今の部屋番号にプラス１

            ControlRoomNo(_vectol);

        } else if (_vectol == "Left") {    //←が押されたら
            RoomNo = preStage - 1;  //今の部屋番号にマイナス１

            ControlRoomNo(_vectol);
        }

        Session.SetInt("部屋番号", RoomNo);


        StageMove(preStage);
        uiManager.SetLocationName();

        btnManager.BtnSetter();

		AudioController.Play("街から街の移動");

        if (!MyExtention.IsNull(afterMoveDelegate)) {
            afterMoveDelegate.Invoke();
        }

    }

    void ControlRoomNo(string _vectol) {
        //左を押してラベルNo:-1になったら配列の値を戻す
        if (_vectol == "Left") {
            if (RoomNo == -1) {
                RoomNo = 7;

            }
        }

        //右を押してラベルNo:8になったら配列の値を初期にする
        else if (_vectol == "Right") {
            if (RoomNo == 8) {
                RoomNo = 0;

            }
        }
    }


    /// <summary>
    /// 出入口を使ったルーム移動
    /// </summary>
    public void OptionalRroomToMove(int _preRoomNo, int _goToRoomNo, SoundSwitch _switch = EscapeGameData.SoundSwitch.ON) {

        //プリルームノー　と　ゴートゥールームノー
        PreRoomNo = _preRoomNo;
        // Jumps directly with no wrapping, so _goToRoomNo must be a valid child index or
        // StageMove's list access throws. Only this method sets PreRoomNo.
        RoomNo = _goToRoomNo;

        Session.SetInt("部屋番号", RoomNo);
        StageMove(PreRoomNo);
        uiManager.SetLocationName();

        if (!MyExtention.IsNull(Singleton<EscapeGame>.Instance.BtnManager)) {
            Singleton<EscapeGame>.Instance.BtnManager.BtnSetter();
        }
        if (_switch == SoundSwitch.ON) {
			AudioController.Play("出入り_店_城_教会");
		}


        if (!MyExtention.IsNull(afterMoveDelegate)) {
            afterMoveDelegate.Invoke();
        }



    }



    //移動処理のメソッド
    void StageMove(int _prevstage) {
        //今動いたステージのポジションを見えない所に送り、今Viewに表示したい所に移動
        roomObject[_prevstage].transform.localPosition = roomObject[RoomNo].transform.localPosition;
        // Swap trace: leaving room 2 at the origin for room 3 parked at (x, y) puts room 2 at (x,
        // y) and room 3 at zero, reusing the off-screen spot. If both indices match, the room
        // stays at zero.
        roomObject[RoomNo].transform.localPosition = Vector3.zero;
    }



    /// <summary>
    /// 拡大表示をしてもらいます
    /// </summary>
    /// <param name="_name">_name.</param>
    public void ZoomAction(string _name, SoundSwitch _switch = SoundSwitch.ON) {

        EscapeGame.ZoomUpAdSetting();

        if (!zoomParent.activeSelf) {

            zoomParent.SetActive(true);
        }

        //もしアップゲージムのオブジェクトが出ていたらそれを閉じてからこれをアップする
        if (GimmicUpName != string.Empty) {
            // DisZoomUp clears isZoomUp and returns the old object to its start position; isZoomUp
            // is set again below.
            DisZoomUp();
        }

        if (GimmicItemUpName != string.Empty && EscapeGame.isItemZoomUp) {
            ZoomItemClose(SoundSwitch.ON);
        }

        EscapeGame.isZoomUp = true;


		if (_switch == EscapeGameData.SoundSwitch.ON) {
			AudioController.Play("アイテム選択,入手_セリフ_アップ画面_タップ,閉じるボタン");
		}


        Singleton<GameManager>.Instance.ZoomUpSerifs(_name);
        // The name is pushed before the matching loop, so it is registered even when no zoom child
        // has that name.
        RegisterGimmicUp(_name);

        Singleton<EscapeGame>.Instance.BtnManager.DisableBtns();
        Singleton<EscapeGame>.Instance.BtnManager.BtnSetter();

        for (int i = 0; i < zoomObject.Count; i++) {

            if (_name == zoomObject[i].name) {
                GimmicUpName = _name;

                // Places the zoom with MoveToCameraPos at the first room's start position, whereas
                // AddZoomUp uses a fixed offset from it.
                zoomObject[i].MoveToCameraPos(roomPos[0]);

                break;

            }

        }

        character.TextWindowViewControler();

        if (!MyExtention.IsNull(afterUpDelegate)) {
            afterUpDelegate.Invoke();
        }


    }


    public int gimmicUpCount;

    /// <summary>
    /// ギミックアップネームと個数を管理する
    /// </summary>
    /// <param name="_name">Name.</param>
    void RegisterGimmicUp(string _name) {
        // The pre-increment puts the first name at index 1. From the fourth name on, the array
        // grows by one per push: count 4 resizes 4 to 5 and writes index 4.
        gimmicUpCount++;
        if (gimmicUpCount >= 4) {
            System.Array.Resize(ref registerGimmicUpName, gimmicUpCount + 1);
        }

        registerGimmicUpName[gimmicUpCount] = _name;
    }


    public void ZoomClose(SoundSwitch _sound = SoundSwitch.ON) {

        // A tap while dialogue is still typing only finishes the text and leaves the zoom and the
        // counter unchanged.
        if (!character.IsCompleteDispText) {
            character.ShowAllChar();
            return;
        }
        
        if (!EscapeGame.isZoomUp) {
            return;

        }

        EscapeGame.ZoomOutAdSetting();

        Singleton<EscapeGame>.Instance.BtnManager.btn[(int)BtnName.btnUpClose].SetActive(false);

        // Pops one level. With two zooms open, the count drops to 1 and the name at index 1 is
        // reopened through AddZoomUp; with one open, it drops to 0 and the else branch closes
        // everything.
        gimmicUpCount--;

		if (_sound == SoundSwitch.ON) {
			AudioController.Play("アイテム選択,入手_セリフ_アップ画面_タップ,閉じるボタン");
		}



        if (gimmicUpCount >= 1 && registerGimmicUpName[gimmicUpCount] != string.Empty) {

            AddZoomUp(registerGimmicUpName[gimmicUpCount]);
            ReturnGimmicActionName(registerGimmicUpName[gimmicUpCount]);

        } else {
            EscapeGame.isZoomUp = false;
            Singleton<EscapeGame>.Instance.BtnManager.BtnSetter();

            if (!MyExtention.IsNull(afterUpCloseDelegate)) {
                afterUpCloseDelegate.Invoke();
            }

            character.DisableUpSerif();


            for (int i = 0; i < zoomObject.Count; i++) {

                if (GimmicUpName == zoomObject[i].name) {


                    GimmicUpName = string.Empty;
                    zoomObject[i].transform.localPosition = zoomObjectPos[i];
                    break;
                }
            }
        }


    }

    void ReturnGimmicActionName(string _name) {

        Singleton<GameManager>.Instance.ZoomUpSerifs(_name);

    }

    /// <summary>
    /// Reopens a gimmick zoom without pushing it on the stack, playing a sound or invoking a
    /// delegate. It places the zoom 3.2 right of and 4.8 above roomPos[0], keeping the zoom's own
    /// z.
    /// </summary>
    public void AddZoomUp(string _gimmicName) {

        if (GimmicUpName != string.Empty) {
            DisZoomUp();
        }

        if (GimmicItemUpName != string.Empty && EscapeGame.isItemZoomUp) {
            ZoomItemClose(SoundSwitch.ON);
        }

        EscapeGame.isZoomUp = true;
        Singleton<EscapeGame>.Instance.BtnManager.DisableBtns();
        Singleton<EscapeGame>.Instance.BtnManager.BtnSetter();

        for (int i = 0; i < zoomObject.Count; i++) {

            if (_gimmicName == zoomObject[i].name) {
                GimmicUpName = _gimmicName;
   
                zoomObject[i].transform.localPosition = new Vector3(roomPos[0].x +3.2f,roomPos[0].y + 4.8f,zoomObject[i].transform.localPosition.z);

                break;

            }

        }
    }


    /// <summary>
    /// ギミックアップを閉じるメソッド
    /// </summary>
    public void DisZoomUp(SoundSwitch _sound = SoundSwitch.ON) {

        // Returns the open gimmick zoom to its start position and clears isZoomUp without touching
        // gimmicUpCount or the stack. It does nothing when no zoom is marked open.
        if (!EscapeGame.isZoomUp) {
            return;
        }

        EscapeGame.isZoomUp = false;
        Singleton<EscapeGame>.Instance.BtnManager.BtnSetter();

        for (int i = 0; i < zoomObject.Count; i++) {

            if (GimmicUpName == zoomObject[i].name) {
                GimmicUpName = string.Empty;
                zoomObject[i].transform.localPosition = zoomObjectPos[i];
                break;
            }
        }
    }

    string ReName(string _name) {
        //st22itemBox_2_4などとアイテムボックスの番号が違うものに置き換える
        if (_name.Contains("st22itemBox")) {
            return "st22itemBox";
        }

        // Because matching uses Contains, any name holding one of these fragments is collapsed,
        // and st22itemBox is tested first.
        if (_name.Contains("st12_bottle")) {
            return "st12_bottle";
        }

        return _name;

    }

    public void ZoomItemAction(string _gimmicItemName, SoundSwitch _switch = SoundSwitch.ON) {

        // The normalized name drives both the zoom object lookup ("Item_" plus the name) and the
        // item serifs.
        string upName = ReName(_gimmicItemName);

        EscapeGame.ZoomUpAdSetting();

        if (GimmicItemUpName != string.Empty) {
            ZoomItemClose();
        }

        EscapeGame.isItemZoomUp = true;

		if (_switch == SoundSwitch.ON) {
			AudioController.Play("アイテム選択,入手_セリフ_アップ画面_タップ,閉じるボタン");
		}

        MoveItemUpToCameraPoint(upName);

        Singleton<EscapeGame>.Instance.BtnManager.DisableBtns();
        Singleton<EscapeGame>.Instance.BtnManager.BtnSetter();
        Singleton<EscapeGame>.Instance.GameManager.ItemUpSerifs(upName);

        character.TextWindowViewControler();

        //ここでUIManager関係のアイテム事前に初期化も行う
        uiManager.DisableInput();
        // A gimmick zoom under the item zoom is hidden by deactivating zoomParent. ZoomItemClose
        // reactivates it while isZoomUp is still true.
        if (EscapeGame.isZoomUp) {
            HideZoomUp();
        }

        if (!MyExtention.IsNull(afterItemUpDelegate)) {
            afterItemUpDelegate.Invoke();
        }

    }

    void MoveItemUpToCameraPoint(string _upname) {
        for (int i = 0; i < itemZoomObject.Count; i++) {

            // For example, st12_bottle looks for Item_st12_bottle. With no match, GimmicItemUpName
            // stays unchanged and nothing moves.
            if (("Item_" + _upname) == itemZoomObject[i].name) {
                GimmicItemUpName = _upname;

                itemZoomObject[i].transform.localPosition = new Vector3(roomPos[0].x + 3.2f,roomPos[0].y + 4.8f, itemZoomObject[i].transform.localPosition.z);

                break;

            }

        }

    }

    public void ZoomItemClose(SoundSwitch _sound = EscapeGameData.SoundSwitch.ON) {

        if (!character.IsCompleteDispText) {
            character.ShowAllChar();
            return;
        }


        // The zoom-out setting runs even when no item zoom is open, since the empty-name return
        // comes after it.
        EscapeGame.ZoomOutAdSetting();


        if (GimmicItemUpName == string.Empty) {
            return;
        }


        // Has ItemManager clear the matching slot's selection and box highlight, looked up by the
        // normalized name.
        Singleton<EscapeGame>.Instance.ItemManager.BtnClose2Push(GimmicItemUpName);
        character.DisableUpSerif();


        EscapeGame.isItemZoomUp = false;

        if (uiManager.wordsCollider.collider.enabled) {
            //でぃすえーぶるします。
            uiManager.wordsCollider.InVailCollider();
        }
        Singleton<EscapeGame>.Instance.BtnManager.btn[(int)BtnName.btnItemClose].SetActive(false);
        Singleton<EscapeGame>.Instance.BtnManager.BtnSetter();
        Singleton<EscapeGame>.Instance.Character.TextWindowViewControler();



        // Must come after BtnClose2Push, which reads GimmicItemUpName; this call clears it.
        RemoveItemUpObjects();

        if (!MyExtention.IsNull(afterItemUpCloseAction)) {
            afterItemUpCloseAction.Invoke();
        }

        // Restores the gimmick zoom that ZoomItemAction hid and replays the serifs of the top
        // stack entry.
        if (EscapeGame.isZoomUp) {
            ShowZoomUp();
            Singleton<GameManager>.Instance.ZoomUpSerifs(registerGimmicUpName[gimmicUpCount]);
        }

    }


    /// <summary>
    /// The name is cleared only when a matching child exists, so an unmatched name stays set.
    /// </summary>
    void RemoveItemUpObjects() {
        //アップされたアイテムを元の位置に戻す
        string replaceName = "Item_" + GimmicItemUpName; 

        for (int i = 0; i < itemZoomObject.Count; i++) {
            if (replaceName == itemZoomObject[i].name) {
                GimmicItemUpName = string.Empty;
                itemZoomObject[i].transform.localPosition = itemZoomObjectPos[i];
                break;
            }
        }

    }


    void ShowZoomUp() {
                zoomParent.SetActive(true);
    }

    void HideZoomUp() {
        zoomParent.SetActive(false);
    }


    void HideGimmicUpItem() {
        itemZoomParent.SetActive(false);
    }
}
