/*
 * Runs the opening sequence: Start plays music and fades the cover sprite toward 0, then each
 * AdbaceText call shows the next opText line through the typewriter and fires that line's
 * EventDelegate. The advance collider is disabled on each advance and comes back through
 * ReInvailCollider or AllShowText. The iterator field is shared by the fades started here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeGameData;

public class Opening : MonoBehaviour {

    [SerializeField] UISprite fadeSprite;
    public UISprite FadeSprite { get { return fadeSprite; } }

    [SerializeField]
    [TextArea] string[] opText;
    [SerializeField] UILabel label;

    [SerializeField] TypewriterEffect writerEffect;

    [SerializeField] UI2DSprite opDesk;

    [SerializeField] UI2DSprite opLetter;

    [SerializeField] UI2DSprite flushSprite;

    [SerializeField] Sprite[] futureImage;
    

    [SerializeField] UI2DSprite adbanceCollider;

    IEnumerator iterator;

    int serifCount;

    bool isNowViewFuture;
    int spriteNo;


    [SerializeField] List<EventDelegate> eventDelegate = new List<EventDelegate>();

    void Awake()
    {
        if (!fadeSprite.ActiveSelf())
        {
            fadeSprite.SetActive(true);
        }
    }

	void Start () {
        AudioController.PlayMusic("OP,st12の1枚絵,st20夕暮れ時");
        if (!fadeSprite.ActiveSelf())
        {
            fadeSprite.SetActive(true);
        }
        // The lambda reads the iterator field when the fade finishes, so if another fade has
        // reassigned it by then, that newer iterator is the one passed to EndResetCoroutine.
        iterator = MyEffect.AlphaFade<UISprite>(fadeSprite, 1.5f, 0, () => {
            EscapeGame.Instance.EndResetCoroutine(iterator);
        });
        StartCoroutine(iterator);
	}



    public void AdbaceText()
    {
        adbanceCollider.Invaild();
        // serifCount starts at 0 and is incremented before indexing, so calls show opText[1]
        // through opText[10] and the eleventh call fades out instead; opText and eventDelegate
        // both need at least 11 entries.
        if(serifCount == 10){
            GoToSt1();
            return;
        }
        serifCount++;
        label.text = opText[serifCount];
        writerEffect.ResetToBeginning();
        if (eventDelegate[serifCount].isValid)
        {
            eventDelegate[serifCount].Execute();
        }
    }


    public void ReInvailCollider() {
        adbanceCollider.Vaild();
    }

    public void AllShowText()
    {
        writerEffect.Finish();
        ReInvailCollider();
    }

    IEnumerator ChangeFlushSpriteImage()
    {
        isNowViewFuture = true;
        // Cycles futureImage every 0.05 seconds, wrapping from the last index to 0, so with three
        // sprites spriteNo runs 0, 1, 2, 0; spriteNo keeps its value between runs and the array
        // needs at least one sprite.
        int maxNo = futureImage.Length - 1;
        Debug.Log("maxNo is -------------- " + maxNo);
        while (isNowViewFuture)
        { 
            flushSprite.sprite2D = futureImage[spriteNo];
            spriteNo = (spriteNo == maxNo) ? 0 : spriteNo + 1;
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void FadeInOutFlushSprite()
    {
        StartCoroutine("I_FadeInOutFlushSprite");
    }

    IEnumerator I_FadeInOutFlushSprite()
    {
        // Hides the advance collider for the whole effect, waits 2 seconds, starts the image
        // cycle, then waits for a 0.3-second fade toward 255f before the 3-second fade toward 0.
        adbanceCollider.SetActive(false);
        yield return new WaitForSeconds(2f);
        StartCoroutine("ChangeFlushSpriteImage");
        iterator = MyEffect.AlphaFade<UI2DSprite>(flushSprite, 0.8f, 255f, () => {
           
        });
        yield return StartCoroutine(MyEffect.AlphaFade<UI2DSprite>(flushSprite, 0.3f, 255f));
        // Only when the fade toward 0 completes does the cycle loop stop, the collider return and
        // the next text line appear.
        IEnumerator fadeOutIterator = MyEffect.AlphaFade<UI2DSprite>(flushSprite, 3f, 0, () => {
            isNowViewFuture = false;
            adbanceCollider.SetActive(true);
            AdbaceText();
        });
        StartCoroutine(fadeOutIterator);


    }



    void GoToSt1()
    { 
       iterator = MyEffect.AlphaFade<UISprite>(fadeSprite, 1.5f, 255f,
            () => {
                Application.LoadLevel("st1");
                EscapeGame.Instance.EndResetCoroutine(iterator);

            }
            );
        StartCoroutine(iterator);
    }

    

    public void FadeInLetter()
    {
        StartCoroutine("I_FadeInLetter");
    }

    IEnumerator I_FadeInLetter()
    {
        iterator = MyEffect.AlphaFade<UI2DSprite>(opLetter, 3f, 255f, () =>
        {
            EscapeGame.Instance.EndResetCoroutine(iterator);
        });
        yield return StartCoroutine(iterator);
    }

    public void FadeOutLetter()
    {
        StartCoroutine("I_FadeOutLetter");
    }

    IEnumerator I_FadeOutLetter()
    {

        iterator = MyEffect.AlphaFade<UI2DSprite>(opLetter, 2f, 0, () =>
        {
            EscapeGame.Instance.EndResetCoroutine(iterator);
        });
        yield return StartCoroutine(iterator);
    }
}
