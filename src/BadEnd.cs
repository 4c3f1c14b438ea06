/*
 * On start, sets the bad-ending PlayerPrefs key and deletes the true-ending one so only one stays
 * set, fades the overlay sprite toward alpha 0 and then calls InVailCollider on it, and posts a
 * clear-stage log with 21.
 */
using UnityEngine;


public class BadEnd : MonoBehaviour {
    [SerializeField]
    private UISprite fadeSprite;

	void Start()
    {
        PlayerPrefs.SetString("FromToBadEnd", "true");

        if (PlayerPrefs.HasKey("FromToTrueEnd"))
        {
            PlayerPrefs.DeleteKey("FromToTrueEnd");
        }

        if (!fadeSprite.ActiveSelf())
        {
            fadeSprite.SetActive(true);
        }

        var spritCorotin = MyEffect.AlphaFade<UISprite>(fadeSprite, 2.5f, 0f, () =>
           {
               fadeSprite.InVailCollider();
           });
        StartCoroutine(spritCorotin);

        ActTransmission.PostData post = new ActTransmission.PostData("clearstage" , 21);
        StartCoroutine(ActTransmission.DataTransmission.LogToServer(false, post));
    }


    
}
