/*
 * Runs the result screen: Start fades the overlay toward alpha 0, plays the font sprite's
 * animation when that ends, and starts the result music through AudioController at once. The title
 * button stores the target scene, fades the overlay back to 255 and loads the scene in the fade's
 * callback. OnReview marks "ReviewFin" and opens the stored URL, OnReport opens a mailto link, and
 * every button plays the same clip.
 */
using UnityEngine;
using System.Collections;


public class Ending : MonoBehaviour {
    [SerializeField]
    private UI2DSprite fadeSprite;

    [SerializeField]
    private UIPanel result;

    [SerializeField]
    private UI2DSprite font;

    private string sceneName = string.Empty;
    private System.Collections.IEnumerator corotine;

    public UI2DSprite FadeSprite { get { return fadeSprite; } }
    public UIPanel Result { get { return result; } }

    private void Start()
    {
        
        if (!fadeSprite.ActiveSelf())
        {
            fadeSprite.SetActive(true);  
        }
        corotine = MyEffect.AlphaFade<UI2DSprite>(fadeSprite , 0.8f, 0f, () =>
        {
            font.animation.Play();
        });
        StartCoroutine(corotine);
        AudioController.PlayMusic("OP_ED_リザルト");

    }

	public void OnPressTitleBtn()
    {
        // Must be set before the fade starts, since MoveScene reads it only when the fade
        // completes.
        sceneName = "Title";
        FadeOutMoveScene();
        AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
    }

    void FadeOutMoveScene()
    {
        corotine = MyEffect.AlphaFade<UI2DSprite>(fadeSprite ,  0.8f, 255f, MoveScene);
        StartCoroutine(corotine);
    }

    void MoveScene()
    {
        Application.LoadLevel(sceneName);
    }

    public void OnReview()
    {

        PlayerPrefs.SetString("ReviewFin", "Fin");
        Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
        AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");

    }

    public void OnReport()
    {
        var mailAddress = "support@lostmemory.example";  //送信先メールアドレス
        var subject = PublicMethod.StringBuild("脱出ロストメモリー","：不具合報告");   //件名     
        
        // Only the subject text is escaped; the two strings after it go into the URL as they are.
        subject = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject) , "ver", "101");

        var URL = PublicMethod.StringBuild("mailto:", mailAddress,       //「アドレス?」で本文以外の箇所が記入できます。
                                            "?subject=", subject);          //?subject=件名

        Application.OpenURL(URL);     //あとは「URL」をOpenURLの引数にしてあげるだけ。

        AudioController.Play("タイトル_メニュー_ジョイント_セレクト_リザルト_ボタン");
    }

   
        

    
}
