/*
 * Handles the stage UI's scene changes, hint display and input-blocking defence colliders.
 * Next_Secene, Retry_Secene and SelectSecene share the Screenchenge flag, so only the first
 * request fades fadeAnime and loads; nothing here clears the flag. When an AdManager exists, each
 * change also hides its rectangle and GameManager's game ad.
 */
using UnityEngine;
using EscapeGameData;

public partial class UIManager : MonoBehaviour
{
    #region　エフェクトと共にジョイント表示を動かす場所
    public void ShowJoint()
    {
        inActivs[(int)UIManager.InActive.joint].SetActive(true);
    }
    #endregion

    #region ステージの移動
    public void Next_Secene()
    {    
        GameObject joint = inActivs[(int)UIManager.InActive.joint];
        // These two lines run before the guard, so a repeated call still activates fadeAnime and
        // resets it to black at alpha 0.01.
        fadeAnime.SetActive();
        fadeAnime.color = new Color(0, 0, 0, 0.01f);
        if (Screenchenge) return;
        AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
        Screenchenge = true;
        StartCoroutine(MyEffect.AlphaFade(fadeAnime, 0.8f, 255, () =>
        {
            if (joint.activeSelf)
            {
                joint.SetActive(false);
            }
            Effect.Instance.DisableClearParticle();
            // Loads by build index, so stage scenes must sit in build order.
            Application.LoadLevel(Application.loadedLevel + 1);
        }));

        // Ads are hidden right after the fade starts, not after loading, and GameManager.Instance
        // must exist whenever AdManager does.
        if (AdManager.Instance != null)
        {
            AdManager.Instance.RectangleHide("");
            GameManager.Instance.HideGameAd();
        }
    }

    public void Retry_Secene()
    {
        GameObject joint = inActivs[(int)UIManager.InActive.joint];
        fadeAnime.SetActive();
        fadeAnime.color = new Color(0, 0, 0, 0.01f);
        if (Screenchenge) return;
        Screenchenge = true;
        AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
        StartCoroutine(MyEffect.AlphaFade(fadeAnime, 0.8f, 255, () =>
        {
            if (joint != null && joint.activeSelf)
            {
                joint.SetActive(false);
            }
            Effect.Instance.DisableClearParticle();
            Application.LoadLevel(Application.loadedLevel);
        }));

        if (AdManager.Instance != null)
        {
            AdManager.Instance.RectangleHide("");
            GameManager.Instance.HideGameAd();
        }
    }

    public void GoToHome()
    {
        // The sound plays even when a change is already under way, because the guard sits inside
        // SelectSecene.
        AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
        SelectSecene("Title");

        if (AdManager.Instance != null)
        {
            AdManager.Instance.RectangleHide("");
            GameManager.Instance.HideGameAd();
        }
    }

    public void GoToSelect()
    {
        AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
        SelectSecene("StageSelect");

        if (AdManager.Instance != null)
        {
            AdManager.Instance.RectangleHide("");
            GameManager.Instance.HideGameAd();
        }
    }

    public void SelectSecene(string SeceneName)
    {
        if (Screenchenge) return;
        Screenchenge = true;

        // With no fadeAnime, the scene loads at once without a fade.
        if (fadeAnime != null)
        {
            if (!fadeAnime.ActiveSelf())
            {
                fadeAnime.SetActive();
            }
            StartCoroutine(MyEffect.AlphaFade(fadeAnime, 0.8f, 255, () =>
            {
                Application.LoadLevel(SeceneName);
            }));
        }
        else if (fadeAnime == null)
        {
            Application.LoadLevel(SeceneName);
        }
    }
    #endregion

    #region Hintの表示
    public bool isViewHint { get; private set; }

    public void ShowHint()
    {
        HintView(true);
    }

    public void HideHint()
    {
        HintView(false);
    }

    void HintView(bool IconView)
    {
        // isViewHint follows the argument. On show, hint is activated before the banner and
        // hintView; on hide, it is deactivated after them.
        if (IconView)
        {
            if (!hint.activeSelf)
            {
                hint.SetActive(true);
            }
            if (AdManager.Instance != null) AdManager.Instance.BannerShow("レクタングル");
            hintView.SetVisibilityOn();
            isViewHint = IconView;
        }
        else
        {
            if (AdManager.Instance != null) AdManager.Instance.BannerHide("レクタングル");
            hintView.SetVisibilityOff();
            isViewHint = IconView;
            if (hint.activeSelf)
            {
                hint.SetActive(false);
            }
        }
    }
    #endregion

    #region Defence制御
    public void EnableDefence()
    {
        if (!defenceCollier.ActiveSelf())
        {
            defenceCollier.SetActive();
        }
        if (!uIDefenceCollider.ActiveSelf())
        {
            uIDefenceCollider.SetActive();
        }
        defenceCollier.VailCollider();
        uIDefenceCollider.VailCollider();
    }

    public void DisableDefece()
    {
        // Colliders are switched off before the objects are hidden, the reverse of EnableDefence.
        defenceCollier.InVailCollider();
        uIDefenceCollider.InVailCollider();

        if (defenceCollier.ActiveSelf())
        {
            defenceCollier.SetActive(false);
        }
        if (uIDefenceCollider.ActiveSelf())
        {
            uIDefenceCollider.SetActive(false);
        }
    }

    public void OneTimeFilter(float _time)
    {
        EnableDefence();
        // Invoke calls DisableDefece by name after _time seconds, and calls do not replace each
        // other: OneTimeFilter(2) then OneTimeFilter(5) one second later still drops the defence
        // at 2 seconds.
        Invoke("DisableDefece", _time);
    }
    #endregion

}
