/*
 * Runs stage 9's pattern puzzle: removing the cork makes the memo in the bottle touchable, and
 * four presses of the PushBtn objects are compared in order with the inspector's answer. A match
 * disables the buttons and enables the wash-stand door, which shows the letter while open; taking
 * the letter clears the stage. A mismatch replays the tenkey failure routine and then clears the
 * recorded presses.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EscapeGameData;


public class Stage9 : GameManager
{
    [Flags]
    private enum StageFlag
    {
        none = 0,
        isMatchTenkey = 1 << 0,
        isRemoveCork = 1 << 1,
        isGetMemo = 1 << 2
        
    }

    [SerializeField]
    ItemZoomPoint bgLetter;
    [SerializeField]
    ZoomPoint bgTenkey;

    [SerializeField]
    ItemZoomPoint bgMemo;

    [SerializeField]
    SpriteRenderer[] pushBtn;

    [SerializeField]
    SpriteRenderer[] effetBtn;

    [SerializeField]
    SpriteRenderer[] bgBottle;

    StageFlag flag;

    int inputCount;
    [SerializeField]
    int[] answer;
    /// <summary>
    /// Presses in order, e.g. PushBtn3 then PushBtn0 gives [3, 0].
    /// </summary>
    List<int> playerAsnwer = new List<int>();
    

    bool isGetLetter;


    protected override void StagePerStart()
    {
        EscapeGame.Instance.GameManager = this;
        Invoke("SetStartSerif", 0.2f);
    }
    void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        eventDictionary.AddTable(new int[] { 7 }, new Action[] { ShowChooseWindow});
        Character.ShowShiho();
        SetConversaion(StageConversation, SerifCounter,ShowChooseWindow);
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
        else if (_hit.name == "Cork")
        {
            RemoveCork(_hit);
        }
        else if (_hit.name == "ItemMemo")
        {
            GetMemo();
        }
        else if (_hit.name.Contains("PushBtn"))
        {
            ReceivePattern(_hit);
        }

    }

    void RemoveCork(Transform _hit)
    {
        bool hasFlag = ((StageFlag.isRemoveCork & flag) == StageFlag.isRemoveCork);
        if (hasFlag)
        {
            return;
        }
        // Hides the cork and makes the memo zoom point touchable; the flag blocks a repeat.
        ActiveExtention.SetActive(_hit, false);
        bgMemo.VailCollider<ItemZoomPoint>();
        LoadSetStageShortSerif(1);
        flag |= StageFlag.isRemoveCork;
    }

    void GetMemo()
    {
        bool hasFlag = ((StageFlag.isGetMemo & flag) == StageFlag.isGetMemo);
        if (hasFlag)
        {
            return;
        }
        bgBottle[0].Hide();
        bgBottle[1].Show();
        flag |= StageFlag.isGetMemo;
        ItemManager.ItemGet(1, SoundSwitch.ON, ItemManager.ScreenUp.OFF);
    }

    protected override void OpenCloseWashStandDoor()
    {

        // The door does nothing until the pattern matches; then the base toggle runs and the
        // letter zoom point follows isOpenWashDoor.
        bool hasFlag = ((StageFlag.isMatchTenkey & flag) == StageFlag.isMatchTenkey);
        if (!hasFlag)
        {
            return;
        }
        base.OpenCloseWashStandDoor();
        if (isOpenWashDoor)
        {
            bgLetter.SetActive<ItemZoomPoint>(true);
        }
        else
        {
            bgLetter.SetActive<ItemZoomPoint>(false);
        }
    }

    void ReceivePattern(Transform _hit)
    {
        // The index comes from the name suffix, e.g. PushBtn2 gives 2 and flashes effetBtn[2];
        // each press is counted and recorded even while an earlier flash is running.
        int no =  int.Parse(_hit.name.Replace("PushBtn", string.Empty));
        ++inputCount;

        commonIterator = PushBtnEffet(no);
        StartCoroutine(commonIterator);
        playerAsnwer.Add(no);
        // The check fires on exactly the fourth press; inputCount returns to 0 only in
        // UnMatcTenkey.
        if (inputCount == 4)
        {
            AnswerChecker();
        }
    }

    IEnumerator PushBtnEffet(int _no)
    {
        ActiveExtention.Show(effetBtn[_no]);
        yield return new WaitForSeconds(0.1f);
        ActiveExtention.Hide(effetBtn[_no]);
        // Reads commonIterator when the 0.1-second wait ends, so a later press or the answer check
        // inside that window changes which iterator is passed.
        EscapeGame.Instance.EndResetCoroutine(commonIterator);
    }
    void AnswerChecker()
    {
        // Order matters: answer {2, 0, 3, 1} matches only presses 2, 0, 3, 1, and an answer not
        // four entries long can never match.
        bool result = answer.SequenceEqual(playerAsnwer);
        if (result)
        {
            MatchPattern();
        }
        else
        {
            commonIterator = UnMatcTenkey();
            StartCoroutine(commonIterator);
        }
    }

    void MatchPattern()
    {
        // Disabling every push button stops further presses after the matching one.
        PatternBtnInvail();
        washStandDoor.VailCollider();
        bgTenkey.InVailCollider<ZoomPoint>();
        LoadSetCommonShortSerif(18);
        flag |= StageFlag.isMatchTenkey;
    }

    protected override IEnumerator UnMatcTenkey()
    {
        commonIterator = base.UnMatcTenkey();
        yield return StartCoroutine(commonIterator);
        // The presses are cleared only after the base routine has finished.
        playerAsnwer.Clear();
        inputCount = 0;
    }

    void PatternBtnInvail()
    {
        for (int i = 0; i < pushBtn.Length; i++)
        {
            pushBtn[i].InVailCollider();
        }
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

    protected override void St9BottleSerif()
    {
        // Both flags give stage serif 2, the cork alone gives 1, otherwise the base text.
        if (flag.HasFlag(StageFlag.isRemoveCork) && flag.HasFlag(StageFlag.isGetMemo))
        {
            LoadSetStageShortSerif(2);
        }
        else if(flag.HasFlag(StageFlag.isRemoveCork))
        {
            LoadSetStageShortSerif(1);
        }
        else
        {
            base.St9BottleSerif();
        }
    }

    protected override void PatternTenkeySerif()
    {
        // Once matched, the tenkey shows common serif 18, the same line the match itself shows.
        if (flag.HasFlag(StageFlag.isMatchTenkey)) 
        {
            LoadSetCommonShortSerif(18);
        }
        else 
        {
            base.PatternTenkeySerif();
        }
    }
}
