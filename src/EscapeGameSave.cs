/*
 * Records stage clears and per-stage choice flags in PlayerPrefs; after a clear, it logs the clear
 * to the server and reveals the ending guidance object. Awake registers this instance with
 * EscapeGame, and Start caches the UI manager and the current stage. Save depends on that stage
 * number for its key, its log post and its decision to start EnableJoint. The static helpers build
 * keys from fixed prefixes plus stage or button numbers and compare the stored strings with fixed
 * values.
 */
using UnityEngine;
using System.Collections;
using EscapeGameData;
public class EscapeGameSave : MonoBehaviour {
	UIManager uiManager;

	/// <summary>
	/// The joint object エンディングで表示する誘導
	/// </summary>
	[SerializeField]GameObject jointObj;

	/// <summary>
	/// The clear stamp たぶん使ってない
	/// </summary>
	[SerializeField]UI2DSprite clearStamp;

	/// <summary>
	/// The joint button. 誘導ボタンのスプライト
	/// </summary>
	[SerializeField]UI2DSprite[] jointBtns;

	int nowStage;

	void Awake(){
		Singleton<EscapeGame>.Instance.EscapeGameSave = this;
	}

	float waitTimeVisibleJoint;
	void Start () {
		// This is the delay before the guidance appears, read from PlayerPrefs with a default of
		// 0.1 seconds. It is used only when the rectangle ad is a web view.
		waitTimeVisibleJoint = PlayerPrefs.GetFloat("wait_time_with_show_joint",0.1f);
		if(!Singleton<EscapeGame>.Instance.IsNull()){
			uiManager = Singleton<EscapeGame>.Instance.UIManager;

			nowStage = EscapeGame.NowStageNo;
		}
	}

	public void Save(){
		string clearName = PublicMethod.StringBuild("ClearStage", nowStage);
		bool isClear = clearName == "Clear";
		if(!isClear){
			PlayerPrefs.SetString(clearName, "Clear");
		}

		var clearStageTrans = new ActTransmission.PostData("clearstage", nowStage);
		StartCoroutine(ActTransmission.DataTransmission.LogToServer(false, clearStageTrans));

		// Stage 20 skips the guidance object; every other stage starts EnableJoint by name.
		if(nowStage != 20)StartCoroutine("EnableJoint");
	}

	IEnumerator EnableJoint(){
		if(!Singleton<AdManager>.Instance.IsNull()){
			Singleton<AdManager>.Instance.RectangleShow("レクタングル");
			Singleton<AdManager>.Instance.IconHide();
			Singleton<AdManager>.Instance.BannerHide("上段バナー");
			Singleton<AdManager>.Instance.BannerHide("下段バナー");
			Singleton<AdManager>.Instance.BannerHide("下段Up中バナー");
		}
		// With a web-view rectangle ad, the guidance waits for the configured delay; otherwise it
		// waits one frame.
		if(!Singleton<AdManager>.Instance.IsNull() && Singleton<AdManager>.Instance.RectangleType == AdType.AdRectangleType.WebView){
			yield return new WaitForSeconds(waitTimeVisibleJoint);
		}else yield return null;
		jointObj.SetActive(true);
		Singleton<EscapeGame>.Instance.UIManager.uIDefenceCollider.InVailCollider();
	}

	public static void LoverySave(){
		// The key uses the stage number minus one, so on stage 5 it writes loveryChoose_4, which
		// is the index isLovery reads.
		string key = PublicMethod.StringBuild("loveryChoose_", EscapeGame.NowStageNo - 1);
		PlayerPrefs.SetString(key, "true");
	}

	public static bool isLovery(int _no){
		string key = PublicMethod.StringBuild("loveryChoose_", _no);
		return PlayerPrefs.GetString(key, string.Empty) == "true";
	}

	public static bool isCanTrue(){
		int loveryCount = 0;
		// Checks indexes 0 through 20, which is 21 keys, and returns true only when exactly 20 of
		// them hold "true".
		for(int i = 0; i <= 20; i++){
				string key = PublicMethod.StringBuild("loveryChoose_", i);
				if(PlayerPrefs.GetString(key, string.Empty) == "true")loveryCount++;
		}
		return loveryCount == 20;
	}

	public static void SavePushChooseBtn(int _no){
		if(!EscapeGame.IsInStage)return;
		// The key joins the stage and button numbers, so stage 3, button 2 gives
		// pushchooseBtn_3_2. Outside a stage nothing is stored, and the check returns false.
		string key = PublicMethod.StringBuild("pushchooseBtn_", EscapeGame.NowStageNo,"_" ,_no);
		PlayerPrefs.SetString(key, "pushed");
	}

	public static bool CheckPushedChooseBtn(int _no = 0){
		if(!EscapeGame.IsInStage)return false;
		string key = PublicMethod.StringBuild("pushchooseBtn_", EscapeGame.NowStageNo,"_" ,_no);
		if(PlayerPrefs.GetString(key, string.Empty) == "pushed"){
			return true;
		}else{
			return false;
		}
	}
}
