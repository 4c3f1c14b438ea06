/*
 * Shows a per-stage hint page in a native web view placed below this object's screen position, and
 * swaps it with the rectangle ad when ads are on. Start reads the stage state, computes the top
 * margin and the stage number, then calls HintInit, which loads the page only once.
 * SetVisibilityOn and SetVisibilityOff toggle the view afterwards and then run the optional show
 * or hide coroutine delegates. Outside a stage, Start only hides the hint object, so no web view
 * is created.
 */
using UnityEngine;
using System.Collections;
using EscapeGameData;
public class AdWebViewMenu : MonoBehaviour {
	UIManager uiManager;

	WebViewObject webViewObject;
	[SerializeField] UICamera uicamera;
	GameObject hint;
	[SerializeField] UI2DSprite hitBase;

	private string hintUrl{ get; set;}
	private bool isAd{ get; set;}
	public bool IsInStage{ get; private set;}

	void Start () {
		if(Singleton<EscapeGame>.Instance != null){
			IsInStage = EscapeGame.IsInStage;
		}
		uiManager = Singleton<EscapeGame>.Instance.UIManager;
		hint = uiManager.InActivs[EscapeGame.GetIntEnum(UIManager.InActive.hint)];

		if(!IsInStage){
			hint.SetActive(false);
			return;
		}

		isAd = AdManager.IsAd;
		webViewObject = gameObject.AddComponent<WebViewObject>();
		if(webViewObject != null){
			webViewObject.Init(
				(msg) => {
					Debug.Log(string.Format("CallFromJS[{0}]", msg));
				}
			);
		}

		// Scene names are expected to be "st" plus a number, so "st12" gives 12; any other form
		// makes int.Parse throw.
		stageNumber = int.Parse(MyAction.GetSceneName().Replace("st", string.Empty));

		float max_height = Screen.height;
		float my_height = uicamera.camera.WorldToScreenPoint(transform.position).y;
		// Screen y grows upward, so the gap from the top edge is the screen height minus this
		// object's y. With a 1920 px screen and the object at 1500, marginTop is 420.
		marginTop = Mathf.CeilToInt(max_height - my_height);

		HintInit(stageNumber);
	}
	int stageNumber{ get; set;}
	int marginTop;
	/// <summary>
	/// Hints the init.
	/// 最初の一回だけサーバーから情報を取得表示させる用
	/// </summary>
	public void HintInit(int _stNo){
		// isInit stops the page from loading again on later calls. The margin set here depends on
		// Start having computed marginTop before calling this.
		if(webViewObject != null && !isInit){
			string url = PublicMethod.StringBuild(ServerExamination.BaseURL, "hint.php", "?os=", "android", "&stage=", _stNo, "&adenable=", AdManager.IsAd ? "adon" : "adoff");
			webViewObject.LoadURLWithData(url);
			isInit = true;
			webViewObject.SetMargins(0, marginTop, 0, 0);
		}

		hint.SetActive(false);
	}

	bool isInit;

	/// <summary>
	/// Sets the visibility on. 
	/// 表示ボタン用。最後に実行されたイベントのコルーチンもしくは一般の関数
	/// </summary>
	public void SetVisibilityOn(){
		// With ads on, the rectangle ad is hidden before the web view is shown, and
		// SetVisibilityOff shows it again.
		if(isAd){
			if(Singleton<AdManager>.Instance != null)Singleton<AdManager>.Instance.RectangleHide("レクタングル");
			webViewObject.SetVisibility(true);
			webViewObject.SetMargins(0, marginTop, 0, 0);
		}else{
			webViewObject.SetVisibility(true);
			webViewObject.SetMargins(0, marginTop, 0, 0);
		}

		if(show_delegate != null){
			StartCoroutine(ShowEventStart());
		}
	}

	/// <summary>
	/// Sets the visibility off.
	/// </summary>
	public void SetVisibilityOff(){
		webViewObject.SetVisibility(false);
		if(isAd && Singleton<AdManager>.Instance != null)Singleton<AdManager>.Instance.RectangleShow("レクタングル");

		if(hide_delegate != null){
			StartCoroutine(HideEventStart());
		}
	}

	/// <summary>
	/// 表示ボタンにはデリゲートを余計につけて、hintのステージに
	/// もしくはアドマネージャーのを変えるなどすればいい
	/// </summary>
	public System.Func<IEnumerator> show_delegate;
	public System.Func<IEnumerator> hide_delegate;

	/// <summary>
	/// Shows the event start.
	/// </summary>
	/// <returns>The event start.</returns>
	IEnumerator ShowEventStart(){
		yield return StartCoroutine(show_delegate());
	}

	/// <summary>
	/// Hides the event start.
	/// </summary>
	/// <returns>The event start.</returns>
	IEnumerator HideEventStart(){
		yield return StartCoroutine(hide_delegate());
	}
}
