/*
 * Keeps a fixed row of four inventory slots, each an item sprite plus a box sprite, with the
 * item's sprite name stored per slot in ItemName. Pickups go ItemGet → InToItemBox, which writes
 * into the slot tracked by itemEmpty. Taps go OnPushItemBox → UseItem: a first tap selects a slot,
 * a second tap on the same slot opens the Room's item zoom, and a third closes it once the
 * dialogue text has finished. Room calls back into BtnClose2Push when its item zoom closes. Other
 * code reads the selection through GetUsingItemName and UseItemCheck, and every method except
 * OnEnable relies on the arrays Start builds.
 */
using UnityEngine;
using EscapeGameData;

public class ItemManager : MonoBehaviour {

    BtnManager btnManager;
    Character character;

    UISprite[] ownItemBox;
    UISprite[] ownItem;

    /// <summary>
    /// Index of the slot InToItemBox tries first. It is recomputed after every pickup and can reach
    /// the slot count when all the leading slots are filled.
    /// </summary>
    int itemEmpty = 0;

    /// <summary>
    /// itemPush marks a selected slot and itemUpPush marks a selected slot whose item zoom is open.
    /// Both are 0-based, while the public slot numbers are 1-based.
    /// </summary>
    bool[] itemPush;
    bool[] itemUpPush;

    public string[] ItemName {
        get;
        private set;
    }


    /// <summary>
    /// 1-based slot number of the last selected slot; 0 before the first tap.
    /// </summary>
    int preTapItemBox = 0; //前にタップしたケースNoを記録

    void OnEnable() {

        if (!MyExtention.IsNull(Singleton<EscapeGame>.Instance)) {
            Singleton<EscapeGame>.Instance.ItemManager = this;
        }
     
    }

    /// <summary>
    /// The slot count is fixed here and all four arrays share it. Scene objects OwnItem1 to
    /// OwnItem4 and OwnItemBox1 to OwnItemBox4 must exist, or Find returns null and GetComponent
    /// throws.
    /// </summary>
    void Start() {
        ///ここまで持っているアイテムの数。数えてね////////><// ひたすら
        int getItemHave = 4;


        btnManager = Singleton<EscapeGame>.Instance.BtnManager;
        character = Singleton<EscapeGame>.Instance.Character;

        ItemName = new string[getItemHave];

        ownItem = new UISprite[getItemHave];
        ownItemBox = new UISprite[getItemHave];

        itemPush = new bool[getItemHave];
        itemUpPush = new bool[getItemHave];

        for (int i = 0; i < ownItem.Length; i++) {
            ownItem[i] = GameObject.Find("OwnItem" + (i + 1)).GetComponent<UISprite>();
            ownItemBox[i] = GameObject.Find("OwnItemBox" + (i + 1)).GetComponent<UISprite>();
            ItemName[i] = string.Empty;
        }

    }


    //アイテムZOOMのオブジェクトを元の位置に戻すメソッド
    public void BtnClose2Push(string _itemUpName) {
        // Finds the slot whose name equals the one given. If none matches, no stays 0, so slot 0's
        // box and flags are the ones cleared.
        int no = 0;

        for (int i = 0; i < ItemName.Length; i++) {

            if (ItemName[i] == _itemUpName) {
                no = i;
                break;
            }

        }
        



        ownItemBox[no].spriteName = "アイテムBOX_off";
        itemPush[no] = false;
        itemUpPush[no] = false;



    }


    //タップされたルーム用オブジェクトなど//
    public void OnPushItemBox() {
        string name = UIEventTrigger.current.name;
        // The tapped object's name carries the 1-based slot number, so "OwnItemBox3" becomes 3. A
        // name without a parsable number makes int.Parse throw.
        int no = int.Parse(name.Replace("OwnItemBox", string.Empty));
        UseItem(no);
    }
    //--------------------------------------//

    //アイテムの処理-------------------------------//

    //使う
    public enum ScreenUp {
        OFF, On
    }


    //部屋番号ではなく、アイテムの番号を受け取ります
    public void UseItem(int _no) {

        // _no is 1-based. A tap on a slot whose item sprite is not rendered, meaning an empty
        // slot, is ignored.
        if (ownItem[_no - 1].isRenderer()) {

            if (!itemPush[_no - 1]) {
                PushFlagOn(_no);

            } else {
                PushedDecision(_no);

            }

        }

    }



    void PushFlagOn(int _no) {

        // Switching to another slot clears every highlight and selection first, so only the new
        // slot stays selected.
        if (_no != preTapItemBox) { //  新しいケースにタントサレタラですね
            ResetPushFlag();
        }

        ownItemBox[_no - 1].spriteName = "アイテムBOX_on";
        itemPush[_no - 1] = true;

        preTapItemBox = _no;
		AudioController.Play("アイテム選択,入手_セリフ_アップ画面_タップ,閉じるボタン");
    }

    /// <summary>
    /// ケースのプッシュ状態を初期化します
    /// </summary>
    void ResetPushFlag() {

        for (int i = 0; i < itemPush.Length; i++) {
            itemPush[i] = false;
            ownItemBox[i].spriteName = "アイテムBOX_off";
        }

    }


    void PushedDecision(int _no) {

        // There are three cases. The same slot with its zoom closed opens the zoom, the same slot
        // with its zoom open closes it, and any other case reselects. For example, tapping slot 2
        // three times selects it, then zooms it, then closes the zoom and clears the selection.
        if (_no == preTapItemBox && !itemUpPush[_no - 1]) { //同じケースをタントサレテたら　

            //アイテムアップゲートがあけますね
            Singleton<EscapeGame>.Instance.Room.ZoomItemAction(ItemName[_no - 1], SoundSwitch.ON);
            itemUpPush[_no - 1] = true;

        } 
        else if (_no == preTapItemBox && itemUpPush[_no - 1]) {   //もう開いてたら


            // While the dialogue is still typing out, the tap only completes the text and the zoom
            // stays open.
            if (!character.IsCompleteDispText) {
                character.ShowAllChar();
                return;
            }

            ownItemBox[_no - 1].spriteName = "アイテムBOX_off";
            itemPush[_no - 1] = false;
            itemUpPush[_no - 1] = false;

			Singleton<EscapeGame>.Instance.Room.ZoomItemClose(SoundSwitch.OFF);
			AudioController.Play("アイテム選択,入手_セリフ_アップ画面_タップ,閉じるボタン");
        } 
        else {

            ResetPushFlag();
            PushFlagOn(_no);
        }

    }

    /// <summary>
    /// Matches by exact name. Passing string.Empty returns true whenever any slot is empty.
    /// </summary>
    public bool isHaveItem(string _name) {
        for (int i = 0; i < ItemName.Length; i++) {
            if (ItemName[i] == _name) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the name in the first selected slot, or string.Empty when nothing is selected.
    /// </summary>
    public string GetUsingItemName() {

        for (int i = 0; i < itemPush.Length; i++) {
            if (itemPush[i]) {
                return ItemName[i];
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Renames every slot holding _nowItemName and switches its sprite to the same new name. An
    /// empty _changeName leaves everything unchanged.
    /// </summary>
    public void ChangeItemState(string _nowItemName,string _changeName = ""){
        for (int i = 0; i < itemPush.Length; i++) {
            if (ItemName[i] == _nowItemName && _changeName != string.Empty) {
                ownItem[i].spriteName = _changeName;
                ItemName[i] = _changeName;
            }
        }
    }

    /// <summary>
    /// アイテムが使われているかどうかを返します ※nameが無かったのなら nameにnullを。
    /// </summary>
    /// <returns><c>true</c> if this instance use item check the specified _usingItem _name; otherwise, <c>false</c>.</returns>
    public bool UseItemCheck(string _name = "",bool _nowDisable = false) {

        // An empty name never counts as used. The method returns true only when the named item
        // sits in a selected slot, and it then records that name in usedItemName.
        if (_name == string.Empty) {
            return false;
        }

        for (int i = 0; i < itemPush.Length; i++) {
            if (itemPush[i] && ItemName[i] == _name) {
                UsedItemNameChecker(_name);
                return true;
            }
        }

        return false;
    }

    void UsedItemNameChecker(string _name) {
        usedItemName = _name;
    }

    /// <summary>
    /// The last name UseItemCheck matched. It is not cleared when a later check fails.
    /// </summary>
    public string usedItemName { get; private set; }

    /// <summary>
    /// Grays every slot and turns off its box collider so taps are blocked. DisableItemBoxProtect
    /// restores both.
    /// </summary>
    public void EnableItemBoxProtect() {
        for (int i = 0; i < ownItem.Length; i++) {
            ownItemBox[i].InVailCollider();
            ownItem[i].Gray();
            ownItemBox[i].Gray();
        }
    }
    public void DisableItemBoxProtect() {
        for (int i = 0; i < ownItem.Length; i++) {
            ownItemBox[i].VailCollider();
            ownItem[i].White();
            ownItemBox[i].White();
        }

    }

    /// <summary>
    /// Clears every slot holding the name and resets its flags. It then points itemEmpty at the
    /// first slot whose item sprite is not rendered; if every slot is rendered, itemEmpty keeps its
    /// old value.
    /// </summary>
    public void UseItemViewDisable(string UseItemName) {

        bool foundEmpty = false;

        for (int i = 0; i < ownItem.Length; i++) {

            if (UseItemName == ItemName[i]) {
                ItemName[i] = string.Empty;
                ownItem[i].Hide();
                ownItemBox[i].spriteName = "アイテムBOX_off";
                itemPush[i] = false;
                itemUpPush[i] = false;

            }


            if (!ownItem[i].isRenderer() && !foundEmpty) {
                foundEmpty = true;
                itemEmpty = i;
            }


        }

    }


    /// <summary>
    /// A slot counts as full when its name is non-empty; whether its sprite is shown is not checked
    /// here.
    /// </summary>
    public bool isMaxItemStrage() {

        int count = 0;
        for (int i = 0; i < ItemName.Length; i++) {
            if (ItemName[i] != string.Empty) {
                count++;
            }
        }

        if (count == ItemName.Length) {
            return true;
        }
        return false;
    }


    public GameObject TapItemBgObject { get; set; }

    /// <summary>
    /// Hides the tap background held by GameManager and drops that reference. It then hides this
    /// class's own TapItemBgObject, which stays assigned.
    /// </summary>
    void DisableBgObject() {

        bool isBg = Singleton<GameManager>.Instance != null &&
                    Singleton<GameManager>.Instance.tapItemBgObject != null;

        if (isBg) {
            Singleton<GameManager>.Instance.tapItemBgObject.SetActive(false);
            Singleton<GameManager>.Instance.tapItemBgObject = null;
        }

        if (!MyExtention.IsNull(TapItemBgObject)) {
            TapItemBgObject.SetActive(false);
        }


    }


    public void ItemGet(int _messageArgment, SoundSwitch _sound = SoundSwitch.ON, ScreenUp _upMode = ScreenUp.OFF) {

        string name;

        // Reads the scene object named "Item" plus the argument, for example Item12, takes its
        // sprite name as the item name and hides it. An object without a tk2dSprite makes
        // GetComponent return null and the next call throw, so the SpriteRenderer path is used
        // instead.
        try {

            tk2dSprite item;
            item = GameObject.Find("Item" + _messageArgment).GetComponent<tk2dSprite>();
            name = item.GetCurrentSpriteDef().name;
            item.Hide();

        } catch (System.Exception) {


            SpriteRenderer item;
            item = GameObject.Find("Item" + _messageArgment).GetComponent<SpriteRenderer>();
            name = item.sprite.name;
            item.Hide();

        }


        // Any dialogue still typing is finished at once before the item is stored.
        if (!character.IsCompleteDispText) {
            character.ShowAllChar();
        }

        if (_sound == EscapeGameData.SoundSwitch.ON) {
			AudioController.Play("アイテム選択,入手_セリフ_アップ画面_タップ,閉じるボタン");
		}


        InToItemBox(name, _upMode);
    }

    void InToItemBox(string _itemSpriteName, ScreenUp _upMode = ScreenUp.OFF) {

        // This branch runs when itemEmpty points at an empty slot. The item is fitted at 65, the
        // tap background is hidden and any open item zoom is closed. With ScreenUp.On, the new
        // item is then zoomed without a second sound.
        if (itemEmpty < ownItem.Length && !ownItem[itemEmpty].isRenderer()) {
            ItemName[itemEmpty] = _itemSpriteName;
            ownItem[itemEmpty].spriteName = ItemName[itemEmpty];
            ownItem[itemEmpty].Show();
            ownItem[itemEmpty].FitItemBox(65);
            ownItemBox[itemEmpty].spriteName = "アイテムBOX_off";

            DisableBgObject();


            if (EscapeGame.isItemZoomUp) {
                Singleton<EscapeGame>.Instance.Room.ZoomItemClose(SoundSwitch.ON);
            }
            if (_upMode == ScreenUp.On) {
                Singleton<EscapeGame>.Instance.Room.ZoomItemAction(_itemSpriteName, SoundSwitch.OFF);
            }

        } else if (itemEmpty < ownItem.Length) {

            // This branch runs when itemEmpty pointed at a filled slot, so the first slot with an
            // empty name is used instead; if every name is set, the item is not stored. This path
            // fits the item at 80 and skips the background and zoom handling.
            bool isFull = true;

            for (int i = 0; i < ItemName.Length; i++) {
                if (ItemName[i] == string.Empty) {
                    itemEmpty = i;
                    isFull = false;
                    break;
                }
            }

            if (isFull) {
                return;
            }


            ItemName[itemEmpty] = _itemSpriteName;
            ownItem[itemEmpty].Show();


            ownItem[itemEmpty].spriteName = ItemName[itemEmpty];
            ownItem[itemEmpty].FitItemBox(80);
            ownItemBox[itemEmpty].spriteName = "アイテムBOX_off";

        }

        // itemEmpty becomes the number of leading slots with a rendered item, so [filled, filled,
        // empty, filled] gives 2. With all four filled it becomes 4, and the next call enters
        // neither branch, so that item is not stored.
        itemEmpty = 0;
        for (int i = 0; i < ownItem.Length; i++) {
            if (ownItem[i].isRenderer()) {
                itemEmpty++;
            } else break;
        }

    }

}
