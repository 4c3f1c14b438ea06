/*
 * Reads the integer ClearStage progress from PlayerPrefs and changes scenes by name, where stage
 * scenes are named "st" followed by their number. Start marks cleared stages on StageSelect, and
 * Save raises the stored progress. The private coroutines share the Screenchenge flag, so only the
 * first change request runs; Retry_Secene and Next_Secene fade FadeAnime through GoAlpha255 before
 * loading.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SeceneChange : MonoBehaviour
{
    #region 変数
    private int ClearStage;
    private bool Screenchenge;
    //呼び出しを繰り返しすぎるのが原因だと思うので変数に置き換える
    private tk2dSprite FadeAnime;
    #endregion

    #region unity標準メソッド
    private void Start()
    {
        if(Application.loadedLevelName != "Title" && Application.loadedLevelName != "StageSelect")
        {
            // FadeAnime stays null in Title and StageSelect, so Retry_Secene and Next_Secene,
            // which fade it, need a stage scene.
            FadeAnime = GameObject.Find("FadeAnime").GetComponent<tk2dSprite>();
        }

        #region クリアデータロード。
        ClearStage = PlayerPrefs.GetInt("ClearStage", 0);
        #endregion

        Debug.Log( "お前のクリアしたステージ数は" +  ClearStage );
        Debug.Log( "お前のクリアしたステージ数は" +  ClearStage );

        #region セレクト面ならゲームオブジェクトか非表示かを判定する処理
        if (Application.loadedLevelName == "StageSelect")
        {
            GameObject[] Clear = new GameObject[10];

            for (int i = 0; i < Clear.Length; i++)
            {
                Clear[i] = GameObject.Find("Clear" + (i+1).ToString());

                // Cleared objects are shown and none are hidden; with ClearStage 3, Clear1 to
                // Clear3 get their renderer enabled. Each of those objects must exist, or Find
                // returns null and the renderer access throws.
                if (ClearStage >= (i + 1))
                {
                    Clear[i].renderer.enabled = true;
                }
            }
        }
        #endregion
    }
    #endregion

    #region SceneChageSaveメソッド
    private void Save()
    {
        // The number follows the two-character prefix, so "st5" gives 5; progress only rises, so
        // with ClearStage 7 a clear of st5 saves nothing.
        if (ClearStage < int.Parse(Application.loadedLevelName.Substring(2)))
        {
            int save;
            save = int.Parse(Application.loadedLevelName.Substring(2));
            Debug.Log("セーブしちゃうぞ" + save);
            PlayerPrefs.SetInt("ClearStage", save);
        }
    }
    #endregion

    #region SeceneChangeメソッド
    #region ほーむに戻るぞいーーーー
    private IEnumerator Title()
    {
        if (Screenchenge) { yield break; }
        Singleton<SoundManager>.Instance.PlaySE("Btn");
        Screenchenge = true;
        yield return new WaitForSeconds(0.3f);
        Application.LoadLevel("Title");
    }
    #endregion
    #region セレクト画面に戻るぞーーー
    private IEnumerator Select()
    {
        if (Screenchenge) { yield break; }
        Singleton<SoundManager>.Instance.PlaySE("Btn");
        Screenchenge = true;
        yield return new WaitForSeconds(0.3f);
        Application.LoadLevel("StageSelect");
    }

    #endregion

    #region もういっかい挑戦するぞー
    private IEnumerator Retry_Secene()
    {
        if (Screenchenge) { yield break; }
        Screenchenge = true;
        StartCoroutine(GoAlpha255(FadeAnime, 1.5f, () =>
        {
            Application.LoadLevel(Application.loadedLevel);
        }));
    }
    #endregion
    #region ほかのステージにいくぞー
    private IEnumerator Select_Secene(string stno)
    {

        if (Screenchenge) { yield break; }
        Singleton<SoundManager>.Instance.PlaySE("Btn");
        Screenchenge = true;
        yield return new WaitForSeconds(0.3f);
        // From st9 this always goes to st10, whatever stno says.
        if (Application.loadedLevelName == "st9")
        {
            Application.LoadLevel("st10");
            yield break;
        }
        // With ClearStage 2, "st3" loads but "st4" is refused (3 < 4), and the flag is cleared so
        // another stage can be picked; the sound and the 0.3 s wait have already run.
        if (ClearStage + 1 < int.Parse(stno.Substring(2)))
        {
            Screenchenge = false;
            yield break;
        }

        Application.LoadLevel(stno);
    }
    #endregion

    #region 次のシーンへ向かう処理
    private IEnumerator Next_Secene()
    {

        if (Screenchenge) { yield break; }

        ClearStage = PlayerPrefs.GetInt("ClearStage", 0);

        Screenchenge = true;

        StartCoroutine(GoAlpha255(FadeAnime, 1.5f, () =>
        {
            // When the re-read progress is 10, nothing loads and Screenchenge stays set.
            if (ClearStage != 10)
            {
                Application.LoadLevel(Application.loadedLevel + 1);
            }
        }));
    }
    #endregion

    #region フェードインアニメーションのメソッド

    public IEnumerator GoAlpha255(tk2dSprite sprite, float sec, System.Action cb)
    {
        float aTime = 0;
        while (aTime < sec)
        {
            // Halving deltaTime makes the fade last about twice sec, so sec 1.5 takes roughly
            // three seconds to reach full alpha; the last alpha can slightly exceed 1.
            aTime += Time.deltaTime / 2;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
            yield return 0;
        }

        if (cb != null)
        {
            cb();
        }
        yield return 0;
    }
    #endregion
    #endregion
}
