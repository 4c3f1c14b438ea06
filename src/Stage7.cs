/*
 * Runs stage 7's puzzle on top of GameManager: touched objects are routed by name, and one
 * StageFlag bitmask records the post card being taken and placed, the tenkey matching and the
 * house opening. Matching unlocks the house and the item box, the box exposes the letter, and
 * taking the letter clears the stage. The hint overrides pick lines from the same flags.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeGameData;


public class Stage7 : GameManager
{
    [Flags]
    private enum StageFlag
    {
        none = 0,
        isMatchTenkey = 1 << 0,
        isGetPostCard = 1 << 1,
        isSetPostCard = 1 << 2,
        isOpenHouse = 1 << 3
    }


    [SerializeField]
    ItemZoomPoint bgLetter;
    [SerializeField]
    ZoomPoint bgTenkey;

    [SerializeField]
    SpriteRenderer[] house;


    
    StageFlag flag;

    bool isGetLetter;

    

    protected override void StagePerStart()
    {
        EscapeGame.Instance.GameManager = this;
        // Invoke calls SetStartSerif by name after 0.2 seconds, so the method name must stay in
        // step with this string.
        Invoke("SetStartSerif", 0.2f);
    }

    void SetStartSerif()
    {
        LoadStageConversationSerif(0);
        // Registers ShowChooseWindow to run at conversation index 6.
        eventDictionary.AddTable(new int[] {6}, new Action[] {ShowChooseWindow});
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
        else if (_hit.name == "ItemPostCard")
        {
            GetPostCard();
        }
        else if (_hit.name == "SetPostCard")
        {
            SetPostCard(_hit);
        }
        else if (_hit.name == "CloseHouse")
        {
            OpenHouse();
        }
    }

    

    void GetPostCard()
    {
        // Masking out the one bit and comparing is equivalent to
        // flag.HasFlag(StageFlag.isGetPostCard); once set, a second touch does nothing.
        bool hasFlag = ((StageFlag.isGetPostCard & flag) == StageFlag.isGetPostCard);
        if (hasFlag)
        {
            return;
        }
        ItemManager.ItemGet(1, SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        flag |= StageFlag.isGetPostCard;
    }


    void SetPostCard(Transform _hit ) {
        bool hasFlag = ((StageFlag.isSetPostCard & flag) == StageFlag.isSetPostCard);
        if (hasFlag)
        { 
            return;
        }

        // Returns before setting the flag unless st7itemPostCard passes UseItemCheck, so the touch
        // can be retried.
        if (!ItemManager.UseItemCheck("st7itemPostCard"))
        {
            return;
        }
        ItemManager.UseItemViewDisable("st7itemPostCard");

        SpriteRenderer postCard = _hit.GetComponent<SpriteRenderer>();
        ActiveExtention.Show(postCard);
        LoadSetStageShortSerif(3);
        flag |= StageFlag.isSetPostCard;
    }


    void OpenHouse()
    {
        // Only the tenkey match gates the house; isOpenHouse is not read here but by
        // St7MiniHouseSerif.
        bool hasFlag = ((StageFlag.isMatchTenkey & flag) == StageFlag.isMatchTenkey);
        if (!hasFlag)
        {
            return;
        }
        house[0].SetActive(false);
        house[1].SetActive(true);
        LoadSetStageShortSerif(5);
        flag |= StageFlag.isOpenHouse;
    }

    public override void GetAnswerWithTenkey(bool _result)
    {
        if (_result)
        {
            MatchTenkey();
        }
        else {
            // UnMatcTenkey is started by name, which the string overload of StartCoroutine allows
            // because it takes no arguments.
            StartCoroutine("UnMatcTenkey");
        }
    }

    void MatchTenkey()
    {
        bgTenkey.InVailCollider<ZoomPoint>();
       
        // Enables house[0]'s collider, the renderer OpenHouse later deactivates in favour of
        // house[1].
        house[0].VailCollider();
        LoadSetCommonShortSerif(18);
        flag |= StageFlag.isMatchTenkey;
    }

    protected override IEnumerator UnMatcTenkey()
    {
        commonIterator = base.UnMatcTenkey();
        yield return StartCoroutine(commonIterator);
        // Runs only after the base coroutine finishes, passing the iterator stored in
        // commonIterator.
        EscapeGame.Instance.EndResetCoroutine(commonIterator);
    }

    protected override void OpenItemBox()
    {
        // Until the tenkey matches, touching the item box does nothing; afterwards the base
        // behaviour runs and the letter zoom point is activated.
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
        // isGetLetter makes item 0 and StageClear happen once.
        if (isGetLetter)
        {
            return;
        }

        
        ItemManager.ItemGet(0, SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        StageClear();
        isGetLetter = true;
    }

    protected override void TenkeySerif()
    {
        LoadSetCommonShortSerif(23);
    }

    protected override void St7MiniHouseSerif()
    {
        // isOpenHouse is only set after a match, so the first branch covers an opened house and
        // the second a matched but closed one.
        if (flag.HasFlag(StageFlag.isMatchTenkey) && flag.HasFlag(StageFlag.isOpenHouse))
        {
            LoadSetStageShortSerif(5);
        }else if(flag.HasFlag(StageFlag.isMatchTenkey))
        {
            LoadSetStageShortSerif(4);
        }
        else
        {
            base.St7MiniHouseSerif();
        }
    }

    protected override void St7PictureStandSerif()
    {
        if (flag.HasFlag(StageFlag.isSetPostCard))
        {
            LoadSetStageShortSerif(3);
        }
        else {
            base.St7PictureStandSerif();
        }
    }
}
