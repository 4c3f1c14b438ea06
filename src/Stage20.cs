using System;
using System.Collections;
using System.Collections.Generic;
using EscapeGameData;
using UnityEngine;

/// <summary>
/// ステージ20
/// </summary>
public class Stage20 : GameManager
{
    [SerializeField]
    private ItemZoomPoint bgLetter;

    [SerializeField]
    private ZoomPoint bgTenkey;

    /// <summary>
    /// Full-screen overlay used for both the bad-end black-out and the true-end white-out; WhiteOut
    /// and LightIn recolor it to white before fading.
    /// </summary>
    [SerializeField]
    private SpriteRenderer blackOutEffect;

    /// <summary>
    /// Sprites flashed together by FadeInOutCryShiho, faded in over 0.1 s and out over 0.8 s.
    /// </summary>
    [SerializeField]
    private SpriteRenderer[] shihoCryPicture;

    /// <summary>
    /// FlushFuture zooms and fades in only element 0, while FadeOutFlushFuture fades and
    /// deactivates every element.
    /// </summary>
    [SerializeField]
    private SpriteRenderer[] flushMemory;

    [SerializeField]
    private GameObject flushFutureAnime;

    /// <summary>
    /// Desk picture of the true-end sequence, faded in by I_FadeInDesk and faded out together with
    /// the letter picture.
    /// </summary>
    [SerializeField]
    private SpriteRenderer trueDeskPicture;

    /// <summary>
    /// Letter picture faded in one event after the desk and faded out with it.
    /// </summary>
    [SerializeField]
    private SpriteRenderer trueFadeLetter;

    /// <summary>
    /// フラグ設定
    /// </summary>
    private StageFlag flag = StageFlag.none;

    /// <summary>
    /// アイテムを取ったか？
    /// </summary>
    private bool isGetLetter = false;

    /// <summary>
    /// ステージ開始時の処理
    /// </summary>
    protected override void StagePerStart()
    {
        //own this class
        EscapeGame.Instance.GameManager = this;

        //check whether the true ending is reachable
        CheckEndingSwitch();

        //stage start wait
        Invoke("SetStartSerif", 0.2f);
    }

    /// <summary>
    /// スタートのセリフ設定
    /// </summary>
    private void SetStartSerif()
    {

        //force loadstage serif
        LoadStageConversationSerif(0);

        //make event dictionary
        int[] key = { 8 };
        // Registers ShowChooseWindow at serif index 8 of conversation 0 so the first choice opens
        // on that line; SetConversaion below gets no end callback, so this entry is the only
        // trigger for the first choice window.
        Action[] value = { ShowChooseWindow };
        eventDictionary.AddTable(key, value);


        //Shiho show
        Character.ShowShiho();

        //set conversasion
        SetConversaion(StageConversation, SerifCounter, null);


        // After each serif window is hidden, HideSiho runs as well.
        Character.afterHideSerifDelegate += HideSiho;

    }

    private void ShowChooseWindow()
    {
        UiManager.ShowChooseWindow();
    }

    /// <summary>
    /// 上部ＵＩを非表示
    /// </summary>
    private void TopUIDisable()
    {
        UiManager.TopUI.SetActive(false);

        if (!Singleton<AdManager>.Instance.IsNull())
        {
            Singleton<AdManager>.Instance.IconHide();
        }

    }

    /// <summary>
    /// ステージによらないアイテムチェック
    /// </summary>
    /// <param name="_answerNo"></param>
    public override void AnswerCheckChoose(int _answerNo)
    {
        // Before isEndFirstChoose is set the answer goes to the shared base handling; once
        // AddEndingSerif has set it on the true path, the second answer goes to
        // SecoundAnswerCheckChoose instead.
        if (!flag.HasFlag(StageFlag.isEndFirstChoose))
        {
            base.AnswerCheckChoose(_answerNo);
        }
        else if (flag.HasFlag(StageFlag.isEndFirstChoose))
        {
            SecoundAnswerCheckChoose(_answerNo);
        }
    }

    /// <summary>
    /// Second choice: answer 0 plays the heart effect, appends the true reaction and hands
    /// converSation to HeartEffectWait with 1.5; any other answer appends the bad reaction and
    /// resumes the conversation at once. The choice window is hidden in both cases.
    /// </summary>
    private void SecoundAnswerCheckChoose(int _answerNo)
    {
        int stageNo = 20;

        if (_answerNo == 0)
        {
            //heart
            Singleton<EscapeGame>.Instance.Effet.LoveryHeartEffet();
            commonIterator = HeartEffectWait(1.5f, converSation);
            LoadInsertTrueReaction(stageNo);

        }
        else
        {
            //unheart
            LoadInsertBadReaction(stageNo);
            // Null here makes the check below call converSation directly instead of starting a
            // coroutine.
            commonIterator = null;
        }

        if (!commonIterator.IsNull())
        {
            StartCoroutine(commonIterator);
        }
        else
        {
            converSation();
        }

        UiManager.HideChooseWindow();

    }

    /// <summary>
    /// ときめきシーン突破チェック
    /// </summary>
    private void CheckEndingSwitch()
    {
        // Called at stage start and again after LoverySave, so a save written by the first true
        // reaction can enable isCanTrueEnd within the same run.
        if (EscapeGameSave.isCanTrue())
        {
            flag |= StageFlag.isCanTrueEnd;
        }

    }

    /// <summary>
    /// ときめきで以下のどちらかのセーブ
    /// </summary>
    /// <param name="_no"></param>
    protected override void LoadInsertTrueReaction(int _no)
    {
        // First choice: base reaction, LoverySave, a fresh save check, then the ending
        // conversation is appended. Second choice: base reaction, then the true-end event sequence
        // is registered.
        if (!flag.HasFlag(StageFlag.isEndFirstChoose))
        {
            base.LoadInsertTrueReaction(_no);
            EscapeGameSave.LoverySave();
            CheckEndingSwitch();
            AddEndingSerif();
        }
        else if (flag.HasFlag(StageFlag.isEndFirstChoose))
        {
            base.LoadInsertTrueReaction(_no);
            SetTrueEndEvent();
        }

    }

    /// <summary>
    /// badeンド設定
    /// </summary>
    /// <param name="_no"></param>
    protected override void LoadInsertBadReaction(int _no)
    {
        // Music stops now and the BadEnd music starts 2 s later through PlayBadEndBGM.
        AudioController.StopMusic();

        Invoke("PlayBadEndBGM", 2.0f);

        TopUIDisable();

        if (!flag.HasFlag(StageFlag.isEndFirstChoose))
        {
            base.LoadInsertBadReaction(_no);
            // Clearing isCanTrueEnd makes AddEndingSerif pick conversation 2 and take its bad-end
            // branch.
            flag &= ~StageFlag.isCanTrueEnd;
            AddEndingSerif();
            Invoke("SetBadEndEvent", 0.1f);
        }
        else if (flag.HasFlag(StageFlag.isEndFirstChoose))
        {
            base.LoadInsertBadReaction(_no);
            flag &= ~StageFlag.isCanTrueEnd;
            AddEndingSerif();
            Invoke("SetBadEndEvent", 0.1f);
        }

    }

    /// <summary>
    /// 対応したセリフを挿入
    /// </summary>
    private void AddEndingSerif()
    {
        // Appends conversation 1 (true end still possible) or conversation 2 to the queued serif
        // lists. Example: 20 lines already queued plus a 15-line conversation gives serifLength
        // 34, the index of the last line.
        LongTextData conversation = null;

        if (flag.HasFlag(StageFlag.isCanTrueEnd))
        {
            conversation = StageSerifData.Conversation[1];
            // Setting isEndFirstChoose here is what routes the next answer to
            // SecoundAnswerCheckChoose.
            flag |= StageFlag.isEndFirstChoose;
        }
        else if (!flag.HasFlag(StageFlag.isCanTrueEnd))
        {
            conversation = StageSerifData.Conversation[2];
        }

        int max = conversation.longText.Count;

        for (int i = 0; i < max; i++)
        {
            // The three lists stay parallel: entry i of each describes the same line.
            serifList.Add(conversation.longText[i].Serif);
            charaList.Add(conversation.longText[i].Chara);
            faceTypeList.Add(conversation.longText[i].Face);
        }

        serifLength = serifList.Count - 1;

        // True path opens the second choice on the last appended line; bad path schedules the
        // bad-end events 0.1 s later.
        if (flag.HasFlag(StageFlag.isCanTrueEnd))
        {
            SetSecoundChoose();
        }
        else if (!flag.HasFlag(StageFlag.isCanTrueEnd))
        {

            Invoke("SetBadEndEvent", 0.1f);
        }


    }

    /// <summary>
    /// セカンドの二択設定
    /// </summary>
    private void SetSecoundChoose()
    {
        // The key is the last line index, so the second choice window appears when the appended
        // conversation reaches its end.
        GetSetSecoundChooseWord();

        //makeBadTureReactionChooseEvent
        int[] key = { serifLength };
        Action[] value = { ShowChooseWindow };
        eventDictionary.AddTable(key, value);
    }

    private void GetSetSecoundChooseWord()
    {
        // Choice labels come from ChooseWord entry 20; the list needs at least two entries, one
        // per label.
        List<string> chooseWordList = GameData.SerifData.ChooseWord[20].Text;

        UiManager.ChooseLabel[0].text = chooseWordList[0];
        UiManager.ChooseLabel[1].text = chooseWordList[1];

        SetChooseBtnColor();
    }

    private void SetChooseBtnColor()
    {
        // ChooseLabel is indexed with the same i as ChooseBtn, so it must be at least as long.
        for (int i = 0; i < UiManager.ChooseBtn.Length; i++)
        {
            UiManager.ChooseBtn[i].color = new Color(0.901960814f, 0.901960814f, 0.901960814f, 0.784313738f);
            UiManager.ChooseLabel[i].color = new Color(0.254901975f, 0.184313729f, 0.0392156877f, 1);
        }
    }

    private void PlayBadEndBGM()
    {
        AudioController.PlayMusic("BadEnd");
    }

    /// <summary>
    /// バッドエンド
    /// </summary>
    private void SetBadEndEvent()
    {
        GetSetSecoundChooseWord();

        int blackOutVisibleFuture = serifLength - 23;

        //make event dictionary
        int[] key = { blackOutVisibleFuture, blackOutVisibleFuture + 4, blackOutVisibleFuture + 5, blackOutVisibleFuture + 13, blackOutVisibleFuture + 15, serifLength };
        Action[] value = { BlackOutVisibleFuture, FadeInOutCryShiho, FlushFuture, FadeOutFlushFuture, LightIn, PlayGnawEffect };
        eventDictionary.AddTable(key, value);

    }

    private void BlackOutVisibleFuture()
    {
        StartCoroutine("I_BlackOutVisibleFuture");
    }

    private IEnumerator I_BlackOutVisibleFuture()
    {

        // Enables the defence collider to block input while the screen darkens; it is released
        // when FadeInOutCryShiho's fade-out completes.
        UiManager.defenceCollier.VailCollider();

        HideSiho();

        // Waits while the overlay fades to alpha 255 over 1.5 s.
        commonIterator = MyEffect.AlphaFade(blackOutEffect, 1.5f, 255f, () =>
        {
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );
        yield return StartCoroutine(commonIterator);
    }

    private void FadeInOutCryShiho()
    {
        StartCoroutine("I_FadeInOutCryShiho");
    }

    private IEnumerator I_FadeInOutCryShiho()
    {
        commonIterator = MyEffect.AlphaFade(shihoCryPicture, 0.1f, 255f, () =>
        {
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );
        yield return StartCoroutine(commonIterator);

        // This fade-out is started without waiting, so the coroutine returns at once and input is
        // re-enabled only when the fade completes.
        commonIterator = MyEffect.AlphaFade(shihoCryPicture, 0.8f, 0f, () =>
        {
            UiManager.DisableDefece();
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );

        StartCoroutine(commonIterator);
    }


    private void FlushFuture()
    {
        // Starts invisible at double scale, so the 1.5 s fade-in plays on the enlarged sprite and
        // flushFutureAnime starts only after it finishes.
        flushMemory[0].InVisible();

        flushMemory[0].transform.localScale = Vector3.one * 2.0f;

        commonIterator = MyEffect.AlphaFade(flushMemory[0], 1.5f, 255f, () =>
        {
            flushFutureAnime.PlayAnime();
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );

        StartCoroutine(commonIterator);

    }

    private void FadeOutFlushFuture()
    {
        // Nothing happens unless flushFutureAnime is still playing when this line of the
        // conversation is reached.
        if (!flushFutureAnime.animation.isPlaying)
        {
            return;
        }


        commonIterator = MyEffect.AlphaFade(flushMemory, 0.8f, 0f, () =>
        {
            // After the 0.8 s fade-out, only elements that are still active get deactivated.
            for (int i = 0; i < flushMemory.Length; i++)
            {
                if (flushMemory[i].ActiveSelf())
                {
                    flushMemory[i].SetActive(false);
                }
            }
            EscapeGame.Instance.EndResetCoroutine(commonIterator);

        }
        );

        StartCoroutine(commonIterator);
    }

    /// <summary>
    /// 光で地獄果てまでの復帰 
    /// </summary>
    private void LightIn()
    {
        StartCoroutine("I_LightIn");
    }

    private IEnumerator I_LightIn()
    {
        // Input stays blocked through both fades: ColorFade turns the overlay white over 1.5 s,
        // then AlphaFade clears it over 1.5 s, after which input returns and the character is
        // shown.
        UiManager.EnableDefence();

        commonIterator = MyEffect.ColorFade(blackOutEffect, 1.5f, 255f, 255f, 255f, () =>
        {
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );

        yield return StartCoroutine(commonIterator);

        commonIterator = MyEffect.AlphaFade(blackOutEffect, 1.5f, 0f, () =>
        {
            UiManager.DisableDefece();
            Character.ShowShiho();
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );

        yield return StartCoroutine(commonIterator);
    }

    private void PlayGnawEffect()
    {
        StartCoroutine("I_PlayGnawEffect");
    }

    private IEnumerator I_PlayGnawEffect()
    {

        // Input stays blocked 1 s before the effect and 6 s after it, then the BadEnd scene is
        // loaded.
        UiManager.EnableDefence();
        yield return new WaitForSeconds(1.0f);
        Singleton<Effect>.Instance.PlayGnawEffect();
        yield return new WaitForSeconds(6.0f);
        Application.LoadLevel("BadEnd");
        UiManager.DisableDefece();
    }

    private void SetTrueEndEvent()
    {

        // True-end music replaces the stage music at once.
        AudioController.StopMusic();
        AudioController.PlayMusic("TrueEnd");

        TopUIDisable();

        int trueEnd = serifLength - 12;

        //make event dictionary
        int[] key = { trueEnd, trueEnd + 1, trueEnd + 3, trueEnd + 5, serifLength };
        Action[] value = { WhiteOut, FadeInDesk, FadeInLetter, FadeOutDeskAndLetter,GotoTrueEnd };
        eventDictionary.AddTable(key, value);

    }

    private void WhiteOut()
    {
        StartCoroutine("I_WhiteOut");
    }

    private IEnumerator I_WhiteOut()
    {
        UiManager.defenceCollier.VailCollider();
        UiManager.TopUI.SetActive(false);
        HideSiho();
        // Overlay is made white and invisible first, so the 1.5 s fade rises from clear to opaque
        // white.
        blackOutEffect.White();
        blackOutEffect.InVisible();

        commonIterator = MyEffect.AlphaFade(blackOutEffect, 1.5f, 255f, () =>
        {
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );
        yield return StartCoroutine(commonIterator);

    }

    private void FadeInDesk()
    {
        StartCoroutine("I_FadeInDesk");
    }

    private IEnumerator I_FadeInDesk()
    {
        commonIterator = MyEffect.AlphaFade(trueDeskPicture, 1.50f, 255f, () =>
        {
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );
        yield return StartCoroutine(commonIterator);
    }

    private void FadeInLetter()
    {
        StartCoroutine("FadeInTrueLetter");
    }

    private IEnumerator FadeInTrueLetter()
    {
        commonIterator = MyEffect.AlphaFade(trueFadeLetter, 1.50f, 255f, () =>
        {
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );
        yield return StartCoroutine(commonIterator);
    }


    private void FadeOutDeskAndLetter()
    {
        StartCoroutine("I_FadeOutDeskAndLetter");
    }

    private IEnumerator I_FadeOutDeskAndLetter()
    {

        UiManager.EnableDefence();

        // Both pictures fade out together over 1.5 s before the overlay clears and the character
        // is shown again.
        SpriteRenderer[] sprits = new SpriteRenderer[]{trueDeskPicture,trueFadeLetter};
        
        commonIterator = MyEffect.AlphaFade(sprits, 1.50f, 0f, () =>
        {
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );
        yield return StartCoroutine(commonIterator);


        commonIterator = MyEffect.AlphaFade(blackOutEffect, 1.5f, 0f, () =>
        {
            Singleton<EscapeGame>.Instance.Character.ShowShiho();
            UiManager.DisableDefece();

            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );
        yield return StartCoroutine(commonIterator);
    }

    /// <summary>
    /// トゥルーエンドに移動
    /// </summary>
    private void GotoTrueEnd()
    {
        // Input stays blocked while fadeAnime, set white and invisible, fades in over 3 s; the
        // TrueEnd scene loads when the fade completes.
        UiManager.EnableDefence();
        UISprite sprite = UiManager.fadeAnime;
        sprite.White();
        sprite.InVisible();

        commonIterator = MyEffect.AlphaFade(sprite, 3.0f, 255f, () =>
        {
            Application.LoadLevel("TrueEnd");
            EscapeGame.Instance.EndResetCoroutine(commonIterator);
        }
        );
        StartCoroutine(commonIterator);
    }

    /// <summary>
    /// ステージ特有でのタッチ処理、ない場合
    /// </summary>
    protected override void TouchAction(Transform _hit)
    {

    }


    /// <summary>
    /// 手紙を取る
    /// </summary>
    private void GetLetter()
    {
        // The flag makes repeated taps give item 0 and clear the stage only once.
        if (isGetLetter)
        {
            return;
        }

        ItemManager.ItemGet(0, SoundSwitch.ON, ItemManager.ScreenUp.OFF);
        StageClear();
        isGetLetter = true;
    }

    /// <summary>
    /// ステージ特有のフラグ
    /// </summary>
    [Flags]
    private enum StageFlag
    {
        /// <summary>
        /// Separate bits let several states combine in one field; none is the starting value.
        /// </summary>
        none = 0x00,
        isMatchTenkey = 1 << 0,
        isCanTrueEnd = 1 << 1,
        isEndFirstChoose = 1 << 2,
    }

}
