/*
 * Fades opening pictures in one at a time, and fades the cover sprite borrowed from Opening in
 * Start toward 255f before loading st1.
 */
using UnityEngine;
using System.Collections;

public class OpImageChange : MonoBehaviour {




    [SerializeField] Opening opening;

    [SerializeField] UI2DSprite[] pictures;


    IEnumerator corotine;
    UISprite fadeSprite;


    /// <summary>
    /// Starts at 1, so the first FadeSprite call fades pictures[1].
    /// </summary>
    int count = 1;


	void Start () {
        fadeSprite = opening.FadeSprite;
	}

    void FadeSprite() {
        corotine = MyEffect.AlphaFade<UI2DSprite>(pictures[count], 0.8f, 255f);
        StartCoroutine(corotine);
        count++;
    }


    void GoToSt1() {
        corotine = MyEffect.AlphaFade<UISprite>(fadeSprite, 1.5f, 255f,
            () => {
                Application.LoadLevel("st1");
            }
            );
        StartCoroutine(corotine);
    }
	
}
