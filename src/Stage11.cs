/*
 * Runs a kitchen-drawer stage locked by a keypad. A correct code sets isMatchTenkey, after which
 * the drawer toggles; when open it moves the keypad's zoom point and shows the berry, or the
 * letter once the berry is gone, and when closed it hides them. Tapping the berry reveals the
 * letter, which gives item 0 and clears the stage once. Numbered manicure targets slide their
 * sprite and vanish; three colour pickups give items 1 to 3 once each.
 */
using UnityEngine;
using System.Collections;

public class Stage11 : GameManager {

    [SerializeField]
    ItemZoomPoint bgLetter;

   [SerializeField]
    ZoomPoint bgTenkey;

   [SerializeField]
   SpriteRenderer bgBerry;

   [SerializeField]
    SpriteRenderer[] manicure;



    bool isGetLetter = false;

    /// <summary>
    /// Bits combine: solving the keypad and then removing the berry gives 1 | 2 = 3.
    /// </summary>
    StageFlag flag = StageFlag.none;

    protected override void StagePerStart()
    {
        EscapeGameData.EscapeGame.Instance.GameManager = this;
        Invoke("SetStartSerif", 0.2f);
    }

    void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        int[] serifNo = { 25 };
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
    /// <summary>
    /// Exact names are checked before substring ones; "MoveManicure2" goes to TakeManicure and
    /// "ItemManicureRed" to GetManicure.
    /// </summary>
    protected override void TouchAction(Transform _hit)
    {
        if (_hit.name == "ItemLeter")
        {
            GetLetter();
        }
        else if (_hit.name.Contains("MoveManicure"))
        {
            TakeManicure(_hit);
        }
        else if (_hit.name.Contains("ItemManicure"))
        {
            GetManicure(_hit);
        }
        else if(_hit.name=="RemoveBerry")
        {
            RemoveBerry();
        }
    }


    void TakeManicure(Transform _hit)
    {
        // The name must end in an index into manicure: "MoveManicure2" leaves "2", so manicure[2]
        // moves; a non-number makes int.Parse throw.
        int _no = int.Parse(_hit.name.Replace("MoveManicure", string.Empty));
        MoveManicure(_no);
        // Hiding the tap target stops the same sprite from being moved twice.
        _hit.SetActive(false);

    }

    void MoveManicure(int _no)
    {
        // The callback reads commonIterator when it runs, so it passes whichever iterator the
        // shared field holds at that moment, not necessarily this one.
        commonIterator = MyAction.Move_Y(manicure[_no], 0.5f, 2.3f, () =>{ EscapeGameData.EscapeGame.Instance.EndResetCoroutine(commonIterator); });
        StartCoroutine(commonIterator);
    }

    void GetManicure(Transform _hit)
    {
        string _manicureName = _hit.name.Replace("ItemManicure", string.Empty);


        // The colour is found by substring: "ItemManicureRed" leaves "Red", giving item 1. Each
        // colour's flag makes a repeat tap do nothing, and the tapped object stays visible.
        if (_manicureName.Contains("Red") && !flag.HasFlag(StageFlag.isGetRedPolish))
        {
            ItemManager.ItemGet(1, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
            flag |= StageFlag.isGetRedPolish;

        }
        else if (_manicureName.Contains("Blue") && !flag.HasFlag(StageFlag.isGetBluePolish))
        {
            ItemManager.ItemGet(2, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
            flag |= StageFlag.isGetBluePolish;
        }
        else if (_manicureName.Contains("Yellow") && !flag.HasFlag(StageFlag.isGetYellowPolish))
        {
            ItemManager.ItemGet(3, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
            flag |= StageFlag.isGetYellowPolish;
        }
    }


    public override void GetAnswerWithTenkey(bool _result)
    {
        if(_result)
        {
            MatchPanelTenkey();
        }
        else
        {
            // A wrong code runs the base's mismatch coroutine, kept in the shared commonIterator.
            commonIterator = UnMatcTenkey();
            StartCoroutine(commonIterator);
        }
    }

    void MatchPanelTenkey()
    {
        bgTenkey.InVailCollider();
        LoadSetCommonShortSerif(18);
        flag |= StageFlag.isMatchTenkey;
    }

    protected override System.Collections.IEnumerator UnMatcTenkey()
    {
        commonIterator = base.UnMatcTenkey();
        yield return StartCoroutine(commonIterator);
    }

    

    void RemoveBerry()
    {
        // Only the first tap acts: it hides the berry, shows the letter and sets isRemoveBerry.
        bool isRemoveBerry = (((int)StageFlag.isRemoveBerry & (int)flag) != 0);
        if (isRemoveBerry) return;
        bgBerry.SetActive(false);
        bgLetter.SetActive(true);
        flag |= StageFlag.isRemoveBerry;
    }

    protected override void OpenCloseKitchenDrawer()
    {
        // Until the keypad is solved the drawer ignores taps; the branches below read
        // isOpenKitchenDrawer as the base call leaves it.
        if (!flag.HasFlag(StageFlag.isMatchTenkey)) return;
        base.OpenCloseKitchenDrawer();

        if (isOpenKitchenDrawer)
        {
            MoveBgTenkey(isOpenKitchenDrawer);
            if (!flag.HasFlag(StageFlag.isRemoveBerry))
            {
                bgBerry.SetActive(true);
            }
            else if (flag.HasFlag(StageFlag.isRemoveBerry))
            {
                bgLetter.SetActive(true);
            }
        }
        else
        {
            MoveBgTenkey(isOpenKitchenDrawer);
            // When closing, a berry still on show is hidden; otherwise the letter is hidden once
            // the berry has gone.
            if (bgBerry.ActiveSelf())
            {
                bgBerry.SetActive(false);
            }
            else if (flag.HasFlag(StageFlag.isRemoveBerry))
            {
                bgLetter.SetActive(false);
            }
        }

       
    }

    void MoveBgTenkey(bool _isOpen)
    {
        Vector3 _bgTenkeyPos = Vector3.zero;
        if (_isOpen)
        {
            _bgTenkeyPos = new Vector3(0.357f, -0.059f, 0);
        }
        else if(!_isOpen)
        {
            _bgTenkeyPos = new Vector3(-0.243f, 0.027999f, 0);
        }
        bgTenkey.SetPos(_bgTenkeyPos);
    }

        
    

    void GetLetter()
    {
        if (isGetLetter) return;
        ItemManager.ItemGet(0, EscapeGameData.SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        StageClear();
        isGetLetter = true;
    }
    protected override void TenkeySerif()
    {
        // Before the code is found the keypad gives serif 26; afterwards it repeats 18, the line
        // shown on success.
        if(flag.HasFlag(StageFlag.isMatchTenkey))
        {
            LoadSetCommonShortSerif(18);
        }
        else
        {
            LoadSetCommonShortSerif(26);
        }
    }

    //--------------------------------------------------------------------------------------
    [System.Flags]
    enum StageFlag
    {
        none = 0,
        isMatchTenkey = 1 << 0,
        isRemoveBerry = 1 << 1,
        isGetRedPolish=1<<2,
        isGetBluePolish=1<<3,
        isGetYellowPolish=1<<4


    }
}
