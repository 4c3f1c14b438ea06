/*
 * On start, shows the fixed closing line, sets "isTrueEnd" and "FromToTrueEnd", deletes
 * "FromToBadEnd" as the mirror of the bad ending, and posts a clear-stage log with 20.
 * FadeOutLabelAndSprite waits 1 s, fades and hides the label, and only then fades and hides the
 * sprite.
 */
using UnityEngine;
using System.Collections;


public class TrueEnd : MonoBehaviour {

    [SerializeField]
    private UISprite fadeSprite;

    [SerializeField]
    private UILabel label;

    private string text = "その後、俺が未来を見ることは…\n2度と無くなった。";

    private void Start()
    {
        SetText();
        PlayerPrefs.SetString("isTrueEnd", "true");
        PlayerPrefs.SetString("FromToTrueEnd","true");
        if(PlayerPrefs.HasKey("FromToBadEnd"))
        {
            PlayerPrefs.DeleteKey("FromToBadEnd");
        }

        ActTransmission.PostData post = new ActTransmission.PostData("clearstage" , 20);
        StartCoroutine(ActTransmission.DataTransmission.LogToServer(false, post));
    }

    void SetText()
    {
        label.text = text;
    }

    public void FadeOutLabelAndSprite()
    {
        // Started by name, so the coroutine method must keep that name; it can also be stopped by
        // name.
        StartCoroutine("I_FadeOutLabelAndSprite");
    }

    private System.Collections.IEnumerator I_FadeOutLabelAndSprite()
    {
        yield return new WaitForSeconds(1f);
        var labelIterator = MyEffect.AlphaFade<UILabel>(label, 1.2f, 0, () =>
        {
            label.SetActive(false);
        });
        yield return StartCoroutine(labelIterator);

        var spriteIterator =MyEffect.AlphaFade<UISprite>(fadeSprite, 1.2f, 0, () =>
        {
            fadeSprite.SetActive(false);
        });
        StartCoroutine(spriteIterator);
    }
	
}
