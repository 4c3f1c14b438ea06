/*
 * Registers itself as the game manager and, after 0.2 s, loads conversation 0, hooks the choice
 * window to serif 13 and starts the dialogue. A correct keypad answer disables the keypad's zoom
 * collider, shows common serif 18 and sets isMatchTenkey; a wrong one does nothing here. The item
 * box opens only once that flag is set, and tapping "ItemLeter" gives item 0 and clears the stage
 * once.
 */
using UnityEngine;

public class Stage10 : GameManager {

    [SerializeField]
    ItemZoomPoint bgLetter;

    [SerializeField]
    ZoomPoint bgTenkey;


    bool isGetLetter = false; 

    StageFlag flag = StageFlag.none;

    protected override void StagePerStart()
    {
        EscapeGameData.EscapeGame.Instance.GameManager = this;
        Invoke("SetStartSerif",0.2f);
    }

    void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        int[] serifNo = { 13 };
        System.Action[] actions = { ShowChooseWindow };
        eventDictionary.AddTable(serifNo, actions);
        Character.ShowShiho();
        SetConversaion(StageConversation, SerifCounter, ShowChooseWindow);
        Character.afterHideSerifDelegate += HideSiho;
    }

    void ShowChooseWindow()
    {
        UiManager.ShowChooseWindow();
    }

    protected override void TouchAction(Transform _hit)
    {
        if (_hit.name == "ItemLeter")
        {
            GetLetter();
        }
    }
    public override void GetAnswerWithTenkey(bool _result)
    {
        if (_result)
        {
            MatchPanelTenkey();
        }
    }

    void MatchPanelTenkey()
    {
        bgTenkey.InVailCollider();
        LoadSetCommonShortSerif(18);
        flag |= StageFlag.isMatchTenkey;
    }

    protected override void OpenItemBox()
    {
        // Same test as HasFlag: with flag 1, 1 & 1 is nonzero so the base opens the box; with 0 it
        // returns.
        bool isMatchTenkey = (((int)StageFlag.isMatchTenkey & (int)flag) != 0);
        if (!isMatchTenkey) return;
        base.OpenItemBox();
    }

   

    void GetLetter()
    {
        if (isGetLetter) return;
        ItemManager.ItemGet(0, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        StageClear();
        isGetLetter = true;
    }
    /// <summary>
    /// An open box gives 16; a solved keypad with the box still closed gives 21; otherwise the base
    /// line.
    /// </summary>
    protected override void ItemBoxSerif()
    {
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

    /// <summary>
    /// The keypad always answers with common serif 23.
    /// </summary>
    protected override void TenkeySerif()
    {
        LoadSetCommonShortSerif(23);
    }


    //--------------------------------------------------------------------------------------
    [System.Flags]
    enum StageFlag
    {
        none = 0,
        isMatchTenkey = 1 << 0,

    }
}
