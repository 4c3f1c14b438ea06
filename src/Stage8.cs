/*
 * Runs stage 8's button puzzle: three buttons are picked up as items 1 to 3 and placed into three
 * slots, and once three are placed the order is compared with the inspector's answer array. A
 * match sets isMatchTenkey, unlocking the item box and so the letter that clears the stage; a
 * mismatch empties the slots and hands the buttons back. playerAnswer and setCount carry the
 * placement between touches.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EscapeGameData;

public class Stage8 : GameManager
{
    [Flags]
    private enum StageFlag
    {
        none = 0,
        isMatchTenkey = 1 << 0,
        isGetButton0 = 1 << 1,
        isGetButton1 = 1 << 2,
        isGetButton2 = 1 << 3,

        isSetButton0 = 1 << 4,
        isSetButton1 = 1 << 5,
        isSetButton2 = 1 << 6
    }

    [SerializeField]
    ItemZoomPoint bgLetter;
    [SerializeField]
    ZoomPoint bgTenkey;

    [SerializeField]
    SpriteRenderer[] bgButton;
    [SerializeField]
    SpriteRenderer[] setButton;
    [SerializeField]
    Sprite[] buttonSprite;

    StageFlag flag;

    bool[] isSetButton;

    int setCount;
    /// <summary>
    /// Holds, per slot index, the item name placed there; entries are null until first filled and
    /// string.Empty after a reset.
    /// </summary>
    string[] playerAnswer = new string[3];
    [SerializeField]
    string[] answer;


    bool isGetLetter;




    protected override void StagePerStart()
    {
        EscapeGame.Instance.GameManager = this;
        Invoke("SetStartSerif", 0.2f);
    }
    void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        eventDictionary.AddTable(new int[] { 6 }, new Action[] { ShowChooseWindow });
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
        else if (_hit.name.Contains("ItemButton"))
        {
            GetButton(_hit);
        }
        else if (_hit.name.Contains("SetButton"))
        {
            SetButton(_hit);
        }
    }



    void GetButton(Transform _hit)
    {
        // Reads the index from the name suffix, e.g. ItemButton2 gives 2 and item 3; a non-numeric
        // suffix makes int.Parse throw.
        int getNo = int.Parse(_hit.name.Replace("ItemButton", string.Empty));

        bool hasFlag_0 = ((StageFlag.isGetButton0 & flag) == StageFlag.isGetButton0);
        bool hasFlag_1 = ((StageFlag.isGetButton1 & flag) == StageFlag.isGetButton1);
        bool hasFlag_2 = ((StageFlag.isGetButton2 & flag) == StageFlag.isGetButton2);
        // With all three taken every touch returns here; otherwise the touched button is hidden
        // even if it was already taken.
        if (hasFlag_0 && hasFlag_1 && hasFlag_2)
        {
            return;
        }

        if (getNo == 0 && !hasFlag_0)
        {
            ItemManager.ItemGet(getNo + 1, SoundSwitch.ON, ItemManager.ScreenUp.OFF);
            flag |= StageFlag.isGetButton0;
        }
        else if (getNo == 1 && !hasFlag_1)
        {
            ItemManager.ItemGet(getNo + 1, SoundSwitch.ON, ItemManager.ScreenUp.OFF);
            flag |= StageFlag.isGetButton1;
        }
        else if (getNo == 2 && !hasFlag_2)
        {
            ItemManager.ItemGet(getNo + 1, SoundSwitch.ON, ItemManager.ScreenUp.OFF);
            flag |= StageFlag.isGetButton2;
        }
        HideBgButton(getNo);
    }

    void HideBgButton(int _no)
    {
        ActiveExtention.SetActive(bgButton[_no], false);
    }

    void SetButton(Transform _hit)
    {
        int no = int.Parse(_hit.name.Replace("SetButton", string.Empty));

        // The non-short-circuit | runs all three UseItemCheck calls before testing whether any
        // passed.
        bool ableUse =  ItemManager.UseItemCheck("st8itemBottun0") 
            | ItemManager.UseItemCheck("st8itemBottun1")
            | ItemManager.UseItemCheck("st8itemBottun2");
        if (!ableUse)
        {
            return;
        }


        // Checks run in order 0, 1, 2, so the first usable button is the one placed and recorded
        // for this slot.
        if (ItemManager.UseItemCheck("st8itemBottun0"))
        {
            SetBottun0(no);
        }
        else if (ItemManager.UseItemCheck("st8itemBottun1"))
        {
            SetBottun1(no);
        }
        else if (ItemManager.UseItemCheck("st8itemBottun2"))
        {
            SetBottun2(no);
        }

        ActiveExtention.Show(setButton[no]);

        // Each placement disables its slot's collider and raises setCount, so the check runs once
        // all three slots are filled.
        if (setCount == 3)
        {
            SetButtonChecker();
        }
    }

    /// <summary>
    /// Each SetBottun method hides the item view, disables the slot's collider, shows buttonSprite
    /// of the same index and records the item name for the slot.
    /// </summary>
    void SetBottun0(int _no)
    {
        ItemManager.UseItemViewDisable("st8itemBottun0");
        setButton[_no].InVailCollider();
        setButton[_no].sprite = buttonSprite[0];
        playerAnswer[_no] = "st8itemBottun0";
        ++setCount;
    }

    void SetBottun1(int _no)
    {
        ItemManager.UseItemViewDisable("st8itemBottun1");
        setButton[_no].InVailCollider();
        setButton[_no].sprite = buttonSprite[1];
        playerAnswer[_no] = "st8itemBottun1";
        ++setCount;
    }

    void SetBottun2(int _no)
    {
        ItemManager.UseItemViewDisable("st8itemBottun2");
        setButton[_no].InVailCollider();
        setButton[_no].sprite = buttonSprite[2];
        playerAnswer[_no] = "st8itemBottun2";
        ++setCount;

    }
    void SetButtonChecker()
    {
        // SequenceEqual compares in order, so answer must list three item names by slot; for
        // example st8itemBottun2, st8itemBottun0, st8itemBottun1 needs button 2 in slot 0.
        bool result = answer.SequenceEqual(playerAnswer);

        if (result)
        {
            MatchPanel();
        }
        else {
            // A wrong order reuses the tenkey failure coroutine.
            commonIterator = UnMatcTenkey();
            StartCoroutine(commonIterator);
        }
    }

    void MatchPanel()
    {
        LoadSetCommonShortSerif(18);
        bgTenkey.InVailCollider<ZoomPoint>();
        flag |= StageFlag.isMatchTenkey;
    }

    protected override IEnumerator UnMatcTenkey()
    {
        commonIterator = base.UnMatcTenkey();
        yield return StartCoroutine(commonIterator);

        // After the base failure routine, gives items 1 to 3 back without sound, blanks each
        // slot's answer, re-enables and hides its renderer, and resets setCount so placement
        // starts over.
        for (int i = 0; i < playerAnswer.Length; i++)
        {
            ItemManager.ItemGet(i+1, SoundSwitch.OFF, ItemManager.ScreenUp.OFF);
            playerAnswer[i] = string.Empty;
            setButton[i].VailCollider();
            setButton[i].Hide();
        }
        setCount = 0;
        EscapeGame.Instance.EndResetCoroutine(commonIterator);
    }

    protected override void OpenItemBox()
    {
        // The item box stays shut until the answer matches; opening it activates the letter zoom
        // point.
        bool hasFlag = ((StageFlag.isMatchTenkey & flag) == StageFlag.isMatchTenkey);
        if (!hasFlag)
        {
            return;
        }
        base.OpenItemBox();

        bgLetter.SetActive<ItemZoomPoint>(true);
    }


    void GetLetter()
    {
        if (isGetLetter)
        {
            return;
        }

        ItemManager.ItemGet(0, SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        StageClear();
        isGetLetter = true;
    }

    protected override void ItemBoxSerif()
    {
        // Common serif 16 once the box is open, 21 when matched but still closed, otherwise the
        // base text.
        if (isOpenItemBox)
        {
            LoadSetCommonShortSerif(16);
        }
        else if(flag.HasFlag(StageFlag.isMatchTenkey) && !isOpenItemBox){
            LoadSetCommonShortSerif(21);
        }
        else
        {
            base.ItemBoxSerif();
        }
    }
}
