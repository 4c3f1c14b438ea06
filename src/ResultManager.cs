/*
 * Drives the result screen. On Start, fadesprite is activated and faded with MyEffect.AlphaFade
 * towards 0. The review button stores "Fin" under ReviewFin and opens the URL saved under
 * reviewurl. The select button fades towards 255, then stops the music and loads StageSelect.
 */
using UnityEngine;
using EscapeGameData;

public class ResultManager : MonoBehaviour
{

    [SerializeField]
    UISprite fadesprite;

    void Start()
    {
        if (!fadesprite.ActiveSelf())
        {
            fadesprite.SetActive();
        }
        StartCoroutine(MyEffect.AlphaFade(fadesprite, 0.8f, 0f));
    }
    public void OnPressBtnReview()
    {
        AudioController.Play("UIボタン系");
        PlayerPrefs.SetString("ReviewFin", "Fin");
        Application.OpenURL(PlayerPrefs.GetString("reviewurl"));
    }

    public void OnpressSelectBtn()
    {
        fadesprite.SetActive();
        StartCoroutine(MyEffect.AlphaFade(fadesprite, 0.5f, 255, () =>
        {
            AudioController.StopMusic();
            Application.LoadLevel("StageSelect");
        }));
    }
}
