/*
 * Builds the stage select screen from PlayerPrefs and moves to the chosen scene behind a fade.
 * Awake finds the UICenterOnChild under scrollview and sorts its children by name into pages for
 * the scroll buttons. Start takes the fade sprite from EscapeGame's UIManager when one exists,
 * then runs the chain SetStageSelect, SetStageNo, SetHeart. MoveScene and GoToHome share
 * isMoveScene, so only the first request fades out and loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using EscapeGameData;

public class SelectManager : Singleton<SelectManager>
{
    #region 選択するためのオブジェクト
    [SerializeField]
    UIScrollView scrollview;
    [SerializeField]
    List<UI2DSprite> stSprite = new List<UI2DSprite>();
    [SerializeField]
    List<UI2DSprite> heartMark = new List<UI2DSprite>();
    [SerializeField]
    List<UISprite> twoNo = new List<UISprite>();
    [SerializeField]
    List<UISprite> oneNo = new List<UISprite>();
    [SerializeField]
    Sprite heartOnSprite;
    [SerializeField]
    string 数字画像基本名;
    [SerializeField]
    UISprite fadeSprite;

    UICenterOnChild center;
    List<Transform> pages = new List<Transform>();
    #endregion

    /// <summary>
    /// 描画の前にコンポーネントを保持しておく処理
    /// </summary>
    void Awake()
    {
        center = scrollview.transform.GetChild(0).GetComponent<UICenterOnChild>();
        // Sorting by name decides which page RightScroll and LeftScroll reach; they need at least
        // two children.
        pages = center.transform.Cast<Transform>().OrderBy(t => t.name).ToList();                
    }

    [SerializeField]
    float scrollForce;
    #region seceneの初期化
    /// <summary>
    /// 描画前の段階
    /// </summary>
    void Start()
    {
        if (EscapeGame.Instance != null)
        {
            // This replaces the serialized fadeSprite, so the Inspector value is used only when no
            // EscapeGame exists.
            fadeSprite = EscapeGame.Instance.UIManager.fadeAnime;
        }
        // ステージセレクトの初期値セットアップ
        SetStageSelect();
        // フェードの初期化
        if (!fadeSprite.ActiveSelf())
        {
            fadeSprite.SetActive();
        }
        StartCoroutine(MyEffect.AlphaFade(fadeSprite, 0.8f, 0f, null));
        // BGM停止
        AudioController.StopMusic();
    }
    #endregion

    #region Scroll操作場所
    public void RightScroll()
    {
        center.CenterOn(pages[1]);
    }

    public void LeftScroll()
    {
        center.CenterOn(pages[0]);
    }
    #endregion

    bool CheckCompleteCollection()
    {
        // Counts the keys Collection0 to Collection4 whose value is "true". A missing key reads as
        // empty and is not counted, so the result is true only when all five match.
        string result = string.Empty;
        int count = 0;
        for (int i = 0; i < 5; i++)
        {
            result = PlayerPrefs.GetString("Collection" + i, string.Empty);
            if (result == "true")
            {
                count++;
            }
        }
        return count == 5 ? true : false;
    }

    #region NextSeceneLoad場所
    bool isMoveScene { get; set; }
    public void MoveScene()
    {
        if (isMoveScene) return;
        // The scene to load is the name of the object whose UIEventTrigger fired, so each button
        // must be named after its scene.
        string nextSecene = UIEventTrigger.current.name;
        StartCoroutine(MyEffect.AlphaFade(fadeSprite, 0.8f, 255, () =>
        {
            Application.LoadLevel(nextSecene);
        }));
        AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
        isMoveScene = true;
    }
    #endregion

    #region Init
    void SetStageSelect()
    {
        string result = string.Empty;
        for (int i = 0; i < stSprite.Count; i++)
        {
            // These are string keys per stage, separate from the integer ClearStage key read in
            // SeceneChange.
            result = PlayerPrefs.GetString("ClearStage" + (i + 1), string.Empty);
            if (result == "Clear")
            {
                // Clearing stage i+1 unlocks stSprite[i+1], so stSprite[0] is never changed. i 19
                // is skipped because stSprite[20] would be past the end, which holds only when
                // stSprite has exactly 20 entries.
                if(i == 19)
                {
                    continue;
                }
                stSprite[i + 1].Vaild();
            }
            else
            {
                if (i == 19)
                {
                    continue;
                }
                stSprite[i + 1].Invaild();
            }
        }
        SetStageNo();
    }

    void SetStageNo()
    {
        int no = 0;
        string suffix = string.Empty;


        for (int i = 0; i < oneNo.Count; i++)
        {
            no = i + 1;
            if (no <= 9)
            {
                suffix = string.Format("{0:D1}", no);
                oneNo[i].spriteName = 数字画像基本名 + suffix;
                twoNo[i].SetActive(false);
            }
            else if (no >= 10)
            {
                // Character 1 of the text is the ones digit and character 0 the tens. For 14,
                // base+"4" goes into oneNo at x 70 and base+"1" into twoNo at x 46; only two-digit
                // numbers are split, and twoNo needs as many entries as oneNo.
                int firstNo = int.Parse(no.ToString()[1].ToString());
                int secoundNo = int.Parse(no.ToString()[0].ToString());

                suffix = string.Format("{0:D1}", firstNo);
                oneNo[i].spriteName = 数字画像基本名 + suffix;
                oneNo[i].gameObject.SetXPos(70f);

                suffix = string.Format("{0:D1}", secoundNo);
                twoNo[i].spriteName = 数字画像基本名 + suffix;
                twoNo[i].gameObject.SetXPos(46f);
            }
        }
        SetHeart();
    }

    void SetHeart()
    {
        for (int i = 0; i < heartMark.Count; i++)
        {
            // Hearts are indexed from 0 here, unlike the 1-based stage keys; a false result leaves
            // the sprite set in the scene.
            if (EscapeGameSave.isLovery(i))
            {
                heartMark[i].sprite2D = heartOnSprite;
            }
        }
    }

    #endregion


    public void GoToHome()
    {
        if (isMoveScene) return;
        StartCoroutine(MyEffect.AlphaFade(fadeSprite, 0.8f, 255, () =>
        {
            Application.LoadLevel("Title");
        }));
        AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
        isMoveScene = true;
    }
    
    #region Debug用の初期設定(ゲーム開始時の初期設定用の関数)
    /// <summary>
    /// Editor helper that fills the lists from objects named st1, HeartMark1, oneNo1 and twoNo1 up
    /// to 20. Entries already present are skipped, so rerunning adds no duplicates; a missing
    /// object makes the GetComponent call on null throw.
    /// </summary>
    [ContextMenu("SelectInit")]
    void Init()
    {
        string stName = "st";
        string haertName = "HeartMark";
        string oneNoName = "oneNo";
        string twoNoName = "twoNo";

        for (int i = 0; i < 20; i++)
        {
            UI2DSprite sprite = null;
            UISprite noSprite = null;
            sprite = GameObject.Find(stName + (i + 1)).GetComponent<UI2DSprite>();
            if (!stSprite.Contains(sprite))
            {
                stSprite.Add(sprite);
            }

            sprite = GameObject.Find(haertName + (i + 1)).GetComponent<UI2DSprite>();
            if (!heartMark.Contains(sprite))
            {
                heartMark.Add(sprite);
            }

            noSprite = GameObject.Find(oneNoName + (i + 1)).GetComponent<UISprite>();
            if (!oneNo.Contains(noSprite))
            {
                oneNo.Add(noSprite);
            }

            noSprite = GameObject.Find(twoNoName + (i + 1)).GetComponent<UISprite>();
            if (!twoNo.Contains(noSprite))
            {
                twoNo.Add(noSprite);
            }
        }
    }
    #endregion

}
