/*
 * Animates the ending's picture sequence. FadeInPicture is a coroutine the caller must run, fading
 * the insert image to 255 over 0.8. GoToTitle fades every listed image and this object's own
 * UI2DSprite toward 0 over 1.6; when its own fade ends, FadeInResult activates the ending's result
 * panel and fades it to 255.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeGameData;

public class SlideInAnime : MonoBehaviour {
    [SerializeField]
    private Ending ending;
    [SerializeField]
    private UI2DSprite insertImage;



    [SerializeField]
    private List<UI2DSprite> image = new List<UI2DSprite>();
    private System.Collections.IEnumerator corotine;

    private UI2DSprite fadeSprite;

    private void Start()
    {
        fadeSprite = ending.FadeSprite;
    }

    public System.Collections.IEnumerator FadeInPicture()
    {
        corotine = MyEffect.AlphaFade<UI2DSprite>(insertImage, 0.8f, 255f, null);
        yield return StartCoroutine(corotine);
        StopCoroutine(corotine);
    }

    public void GoToTitle()
    {
        Changefade();
    }

    private void Changefade()  //フェードインが終わると画像を消してETを出現させる
    {
        for (int i = 0; i < image.Count; i++)
        {
            corotine = MyEffect.AlphaFade<UI2DSprite>(image[i], 1.6f, 0f, null);
            StartCoroutine(corotine);
        }
        // This object must carry a UI2DSprite, because its fade's callback is the only path that
        // shows the result panel.
        var fadesprite = this.GetComponent<UI2DSprite>();
        corotine = MyEffect.AlphaFade<UI2DSprite>(fadesprite, 1.6f, 0f, FadeInResult);
        StartCoroutine(corotine);

    }

    private void FadeInResult()
    {
        var result = ending.Result;
        if (!result.ActiveSelf())
        {
            result.SetActive(true);
        }
        corotine =MyEffect.AlphaFade<UIPanel>(result, 1f, 255f, null);
        StartCoroutine(corotine);
    }
}
