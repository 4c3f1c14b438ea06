/*
 * Runs one stage of a room-escape game as a singleton MonoBehaviour. In Start it takes the shared
 * managers from the EscapeGame singleton and loads common, per-stage and per-character text from
 * the Character's GameData. It also fills in the two choice labels and moves to the start room
 * after a short delay. A tap passed to CommonTouchAction handles the shared room objects, then
 * ZoomUpSerifs and the overridable TouchAction react to it. Conversations live in three parallel
 * lists that AdbanceText steps through the converSation delegate, and choice answers insert
 * reaction lines at the current position. StageClear locks input, then either fades in the clear
 * buttons or saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeGameData;
public class GameManager : Singleton<GameManager> 
{
	/// <summary>
	/// Manager references copied from the EscapeGame singleton in Start; they are left unset when
	/// that singleton is null.
	/// </summary>
	protected BtnManager 		BtnManager {get; private set;}
	protected Room 				Room {get; private set;}
	protected Character 		Character {get; private set;}
	protected ItemManager 		ItemManager {get; private set;}
	protected UIManager 		UiManager {get; private set;}
	protected EscapeGameSave 	EscapeGameSave {get; private set;}
	protected PlayerAction 		PlayerAction {get; private set;}
	//データ
	public GameData 		GameData {get; private set;}
	/// <summary>
	/// Text tables read from GameData in Start. StageSerifData and ChooseTextData use NowStageNo -
	/// 1 as the index, so stage 1 reads entry 0.
	/// </summary>
	protected SerifText 	CommonSerifData{get; private set;}
	protected SerifText 	StageSerifData {get; private set;}
	protected List<SerifText> CharaSerifData{get; private set;}
	protected List<string> 	ChooseTextData {get; private set;}
	protected List<ReactionText> ReactionTextData {get; private set;}

	//Iterator
	protected IEnumerator 	commonIterator;

	[SerializeField]
	protected List<tk2dSprite> shin = new List<tk2dSprite>();

	[Space(15)]
	[SerializeField]
	private RoomName 	startRoomName;
	[Space(5)]
	[SerializeField]
	[Range(0,1)]
	[Tooltip("好感度Upする選択肢のボタンの番号")]
	protected int 		正解ボタンの番号;
	[SerializeField]
	[Space(5)]
	protected GameObject[] itemBox;
	/// <summary>
	/// Set in Awake from PlayerPrefs and read by StageClear to choose between the fade path and a
	/// plain save.
	/// </summary>
	private ClearPhaseType 	clearPhaseType;
	//内部で使用
	protected Vector3 	accelInfo;
	/// <summary>
	/// Swipe state written by GetSwipeInfo: the start position on Began, the offset from the start
	/// on Moved, and the end position on Ended.
	/// </summary>
	protected Touch 	playerTouch;
	protected Vector2 	sartPos;
	protected Vector2 	direction;
	protected Vector2 	endPos;
	[SerializeField]
	protected float 	judgeRange;
	protected bool 		judgeSwipe;
	protected int 		swipeCount;
	[SerializeField]
	protected List<string> 	textAnswer;
	public static bool isPouse {get; private set;}
	/// <summary>
	/// Unity calls this with true on pause and false on resume. isPouse changes only on a real
	/// transition, so a resume without an earlier pause does not call GoodAdShow. The ad call is
	/// skipped when the AdManager singleton is null.
	/// </summary>
	protected virtual void OnApplicationPause(bool _is)
	{
		if(_is) {
			if(!isPouse) {isPouse = true;}
		}else {
			if(isPouse) { 
				isPouse = false;
				if(Singleton<AdManager>.Instance != null) {Singleton<AdManager>.Instance.GoodAdShow();}
			}
		}
	}
	protected bool isOpenItemBox;
	[SerializeField]
	protected SpriteRenderer washStandDoor;
	/// <summary>
	/// Toggle flag for washStandDoor: true after Show, false after Hide.
	/// </summary>
	protected bool isOpenWashDoor;
	[SerializeField]
	protected SpriteRenderer kitchenDrawer;
	protected bool isOpenKitchenDrawer;
	/// <summary>
	/// Index of the current line in serifList. SerifCounter advances it, ResetConversation sets it
	/// back to 0, and the reaction loaders insert lines at this position.
	/// </summary>
	protected int serifCount;
	protected System.Action startConverSationEvent;
	protected System.Action converSation;
	protected System.Action conversationCounter;
	protected System.Action serifEventAction;
	protected System.Action	serifEndEvent;
	/// <summary>
	/// Actions keyed by line index. When SerifCounter reaches a key it runs that action instead of
	/// checking for the end of the conversation.
	/// </summary>
	protected Dictionary<int, System.Action> eventDictionary = new Dictionary<int, System.Action>();
	protected List<int> eventTiming = new List<int>();
	/// <summary>
	/// serifList, charaList and faceTypeList are parallel: entry i of each describes the same line.
	/// StageConversation indexes all three with serifCount, so they must always grow and shrink
	/// together.
	/// </summary>
	protected List<string> serifList= new List<string>();
	protected List<GameTextData.CharaName> charaList = new List<GameTextData.CharaName>();
	protected List<GameTextData.CharaFaceType> faceTypeList = new List<GameTextData.CharaFaceType>();
	/// <summary>
	/// Last tapped object whose name contains "ssitem", stored by MemoryPreTapBgObject while the
	/// menu is not enabled.
	/// </summary>
	public Transform tapItemBgObject{get;set;}
	/// <summary>
	/// Gate for the zoom and item remarks: OFF makes ZoomUpSerifs, PerGimmicUpSerif, ItemUpSerifs
	/// and PerStageItemUpSerif return at once. setModeForItemUp is never assigned here, so it keeps
	/// the default, On.
	/// </summary>
	protected enum OnUpSerif
	{
		On,
		OFF,
	}
	protected OnUpSerif setModeForGimmic;
	protected OnUpSerif setModeForItemUp;

	private void Awake()
	{
		SetClearPhaseType();
	}
	private void SetClearPhaseType()
	{
		// A stored value other than "popup" or "fade" leaves clearPhaseType at its default enum
		// value.
		string str = PlayerPrefs.GetString("show_joint_type", "popup");
		if(str == "popup") {
			clearPhaseType = ClearPhaseType.popUp;
		}else if(str == "fade") {
			clearPhaseType = ClearPhaseType.fade;
		}
	}
	private void Start()
	{
		
		if(!Singleton<EscapeGameData.EscapeGame>.Instance.IsNull()) {
			UiManager = Singleton<EscapeGameData.EscapeGame>.Instance.UIManager;
			BtnManager = Singleton<EscapeGameData.EscapeGame>.Instance.BtnManager;
			Character = Singleton<EscapeGameData.EscapeGame>.Instance.Character;
			ItemManager = Singleton<EscapeGameData.EscapeGame>.Instance.ItemManager;
			EscapeGameSave = Singleton<EscapeGameData.EscapeGame>.Instance.EscapeGameSave;
		}
		if(!Singleton<PlayerAction>.Instance.IsNull()) PlayerAction = Singleton<PlayerAction>.Instance;
		// Character is used without a null check, so Start needs the EscapeGame singleton and its
		// Character to exist.
		GameData = Character.GameData;

		CommonSerifData = GameData.SerifData.CommomSerif;
		// Stage numbers start at 1, so stage 3 reads PerStageSerif[2] and ChooseWord[2].
		StageSerifData = GameData.SerifData.PerStageSerif[EscapeGameData.EscapeGame.NowStageNo - 1];
		CharaSerifData = GameData.SerifData.CharacterSerif;
		ChooseTextData = GameData.SerifData.ChooseWord[EscapeGameData.EscapeGame.NowStageNo - 1].Text;
		ReactionTextData = GameData.SerifData.Reaction;

		// SetStartRoom runs 0.15 s later through Invoke, so Room is still unset while
		// StagePerStart and the rest of Start run.
		Invoke("SetStartRoom",0.15f);
		StagePerStart();
		GetSetChooseWord();
		SetPushedEffect();
		ShowGameAd();

		//音楽設定
		if(EscapeGameData.EscapeGame.NowStageNo <= 19) AudioController.PlayMusic("さわやかな光");
		else if(EscapeGameData.EscapeGame.NowStageNo == 20) AudioController.PlayMusic("OP,st12の1枚絵,st20夕暮れ時");
	}

	private void GetSetChooseWord()
	{
		// Both ChooseTextData and ChooseLabel need at least two entries.
		UiManager.ChooseLabel[0].text = ChooseTextData[0];
		UiManager.ChooseLabel[1].text = ChooseTextData[1]; 
	}
	/// <summary>
	/// Recolours the button and label of every choice that the save reports as pressed.
	/// AnswerCheckChoose records presses through SavePushChooseBtn.
	/// </summary>
	private void SetPushedEffect()
	{
		for(int i = 0; i < UiManager.ChooseBtn.Length; i++)
		{
			if(EscapeGameSave.CheckPushedChooseBtn(i))
			{
				UiManager.ChooseBtn[i].color = new Color(0.9019608f, 0.9019608f, 0.9019608f, 0.8f);
				UiManager.ChooseLabel[i].color = new Color(0.30588236f, 0.2901961f, 0.2627451f, 1);
			}
		}
	}

	/// <summary>
	/// Both ad helpers do nothing when the AdManager singleton is null.
	/// </summary>
	public void ShowGameAd()
	{
		if(Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.IconShow();
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
		}
	}
	public void HideGameAd()
	{
		if(Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.IconHide();
			Singleton<AdManager>.Instance.BannerHide("下段バナー");
		}
	}

//ゲーム開始時に生成
	protected virtual void StagePerStart() {}
//毎フレームupdate
	public virtual void ClassPerUpdate(){}

//イニシャルルーム設定
	private void SetStartRoom() {
		Room = Singleton<EscapeGameData.EscapeGame>.Instance.Room;
		// Moves from the current RoomNo to startRoomName with sound turned off.
		Room.OptionalRroomToMove(this.Room.RoomNo, (int)startRoomName, EscapeGameData.SoundSwitch.OFF);
	}

	/// <summary>
	/// Marks collection slot _no as obtained by storing "true" under "Collection" + _no, and writes
	/// only when that value is not already present. Any other stored value counts as not obtained.
	/// </summary>
	protected void MemoryGetCollection(int _no) 
	{
		bool isMemory = PlayerPrefs.GetString("Collection" + _no, defaultValue:string.Empty) == "true"? true: false;
		if(!isMemory) PlayerPrefs.SetString("Collection" + _no, "true");
	}
	protected bool isGetCollection(int _no)
	{
		return PlayerPrefs.GetString("Collection" + _no, defaultValue:string.Empty) == "true"? true: false;
	}

	/// <summary>
	/// Counts only slots 0 to 4. For example, slots 0 and 3 set to "true" give 2.
	/// </summary>
	protected int countHaveCollection()
	{
		var num = 0;
		for(int i = 0; i < 5; i++){
			if(isGetCollection(i)) num++;
		}
		return num;

	}
	/// <summary>
	/// True only when all five slots 0 to 4 hold "true". It uses the same test as isGetCollection
	/// but reads PlayerPrefs directly.
	/// </summary>
	protected bool isComplateCollection()
	{
		var num = 0;
		for(int i = 0; i < 5; i++){
			if(PlayerPrefs.GetString("Collection" + i, defaultValue:string.Empty) == "true") num++;
		}
		return num == 5? true: false;
	}

	public int minFadeTime{get; private set;}
	public int maxFadeTime{get; private set;}

	/// <summary>
	/// Locks the stage. It shows the fade object, hides the words and zoom views, disables buttons
	/// and the UI collider, and protects the item box. Only then does it branch on clearPhaseType.
	/// </summary>
	protected void StageClear()
	{
        if(!UiManager.fadeAnime.ActiveSelf()) {UiManager.fadeAnime.gameObject.SetActive(true);}
		if(Character.words.activeSelf) Character.words.SetActive(false);
		Room.ZoomParent.SetActive(false);
		Room.ItemZoomParent.SetActive(false);
		BtnManager.InVaildBtns();
		BtnManager.DisableBtns();
		BtnManager.EnableDefence();
		UiManager.uIDefenceCollider.InVailCollider();
		ItemManager.EnableItemBoxProtect();

		if(clearPhaseType == ClearPhaseType.fade) {
			FadeInClearbtn();
		}else {
			EscapeGameSave.Save();
		}
	} 

	/// <summary>
	/// Saves first, then sets the overlay white and invisible and fades it to alpha 255 over 3. The
	/// callback loads the "Ending" scene, and the coroutine is kept in commonIterator.
	/// </summary>
	private void LastStageClearAction()
	{
		EscapeGameSave.Save();
		var fadeAnime = UiManager.fadeAnime;
		fadeAnime.White();
		fadeAnime.InVisible();
		commonIterator = MyEffect.AlphaFade(UiManager.fadeAnime, 3 ,255, () => {
			Application.LoadLevel("Ending");
		});
		StartCoroutine(commonIterator);
	}

	private void FadeInClearbtn()
	{
		// Stage 20 skips the clear buttons and goes straight to the ending sequence.
		if(EscapeGameData.EscapeGame.NowStageNo == 20) {LastStageClearAction(); return;}

		// The fade time is drawn between two PlayerPrefs floats. Both default to 1, so with
		// nothing stored the fade lasts 1.
		float min = PlayerPrefs.GetFloat("fadetime_clearbtn_min", 1f);
		float max = PlayerPrefs.GetFloat("fadetime_clearbtn_max", 1f);
		float fadeTime = Random.Range(min, max);
		if(!Singleton<Effect>.Instance.IsNull()) Singleton<Effect>.Instance.EnableClearParticle();
		// Button 0 gets VailCollider at once, while button 1 gets it only in its fade callback,
		// once it has finished fading to 255. Button 0 fades only to 128.
		BtnManager.ClearBtns[0].VailCollider();
		StartCoroutine(MyEffect.AlphaFade(BtnManager.ClearBtns[1], fadeTime, 255, ()=>{
			// 0.5019608 is 128/255, the same alpha that button 0's own fade reaches; both
			// callbacks set it.
			BtnManager.ClearBtns[0].alpha = 0.5019608f;
			BtnManager.ClearBtns[1].VailCollider();
		}));
		StartCoroutine(MyEffect.AlphaFade(BtnManager.ClearBtns[0], fadeTime, 128, ()=>{
			BtnManager.ClearBtns[0].alpha = 0.5019608f;
		}));
	}


	private void MemoryPreTapBgObject(Transform _hit)
	{
		// Only objects whose names contain "ssitem" are recorded, and nothing is recorded while
		// the menu is enabled.
		if(!_hit.name.Contains("ssitem")) return;
		if(BtnManager.isEnableMenu == true) return ;
		tapItemBgObject = _hit;
	}
	/// <summary>
	/// The shared-object branches match on exact names, except the substring "Character_".
	/// ZoomUpSerifs and TouchAction run for every tap, whichever branch matched.
	/// </summary>
	public void CommonTouchAction(Transform _hit)
	{
		
		MemoryPreTapBgObject(_hit);
		if(_hit.name.Contains("Character_")) {
			SetCharactorsSerif(_hit);
		}else if(_hit.name == "ItemBoxClose"){
			OpenItemBox();
		}else if(_hit.name == "WashStandDoor") {
			OpenCloseWashStandDoor();
		}else if(_hit.name == "KitchenDrawer") {
			OpenCloseKitchenDrawer();
		}
		ZoomUpSerifs(_hit.name);
		TouchAction(_hit);
	}
	protected virtual void TouchAction(Transform _hit){}
	public virtual void GetAccelerateInfo()
	{
		// Reads the device acceleration each call and passes it to the MoveObject hook.
		accelInfo = Input.acceleration;
		MoveObject(accelInfo);
	}

	protected virtual void MoveObject(Vector3 _accel){}
	protected virtual void JudgeAccel()
	{
		// The default writes 取得しない into PlayerAction.p_加速度は必要か; subclasses override this hook.
		PlayerAction.p_加速度は必要か = PlayerAction.isUseAccelerate.取得しない;
	}
	public virtual void GetTouchInfo(Transform _hit){ }
	public virtual void NothingTapFunction(){}
	protected virtual void GetSwipeInfo()
	{
		// Reads only the first touch, so it needs at least one active touch. Stationary and
		// Canceled phases match no case, so a canceled touch never reaches EndSwipe.
		playerTouch = Input.GetTouch(0);
		switch ( playerTouch.phase )
		{
		case TouchPhase.Began:
			sartPos = playerTouch.position;
			direction = Vector2.zero;
			Debug.Log("  sartPos  =========== " + sartPos);
			StartSwipe();
			break;
		case TouchPhase.Moved:
			// The offset is measured from the Began position. Start (100,200) and current
			// (160,190) give (60,-10).
			direction = playerTouch.position - sartPos;
			Debug.Log("  direction  =========== " + direction);
			Swiping();
			break;  
		case TouchPhase.Ended:
			endPos = playerTouch.position;
			Debug.Log("  endPos  =========== " + endPos);
			EndSwipe();
			break;     
		}
	}
	protected virtual void StartSwipe(){}
	protected virtual void Swiping(){}
	protected virtual void EndSwipe(){}
	protected virtual void JudgeSwipe(){}

	/// <summary>
	/// Returns true when PlayerInput.value equals any entry, using ordinal, case-sensitive string
	/// equality. An empty textAnswer always gives false.
	/// </summary>
	protected virtual bool isTextAnswerMatch()
	{
		for (int i = 0; i < textAnswer.Count; i++) {
			if (textAnswer[i] == UiManager.PlayerInput.value) {
				return true;
			}
		}
		return false;
	}
	public virtual void AnswerCheckWord(){}

	public virtual void GetAnswerWithTenkey (bool _result)
	{
				 
	}

	/// <summary>
	/// Shows a mismatch line for 1 s while EnableDefence blocks input, then restores the earlier
	/// text. If commonIterator is set, it is then passed to EndResetCoroutine.
	/// </summary>
	protected virtual IEnumerator UnMatcTenkey()
	{
		var pretext = Character.WordsText.text;
		Character.SetText("違うみたいだ...。");
		BtnManager.EnableDefence();
		yield return new WaitForSeconds(1f);
		BtnManager.DisableDefece();
		Character.SetText(pretext);
		if(!commonIterator.IsNull()) Singleton<EscapeGameData.EscapeGame>.Instance.EndResetCoroutine(commonIterator);
	}
	public virtual void MultiTapInfo(Transform _hit){ }
	public virtual void GetPrimaryFingerInfo(Transform _hit){ }
	public virtual void GetSecoundryFingerInfo(Transform _hit){ }

	protected virtual void OpenItemBox()
	{
		itemBox[0].SetActive(false);
		itemBox[1].SetActive(true);
		LoadSetCommonShortSerif(16);
		isOpenItemBox = true;
	}
	protected virtual void OpenCloseWashStandDoor()
	{
		// Each call flips the door's visibility and keeps isOpenWashDoor in step with it.
		if(isOpenWashDoor) {
			washStandDoor.Hide();
			isOpenWashDoor = false;
		}else {
			washStandDoor.Show();
			isOpenWashDoor = true;
		}
	}
	protected virtual void OpenCloseKitchenDrawer()
	{
		if(isOpenKitchenDrawer) {
			kitchenDrawer.Hide();
			isOpenKitchenDrawer = false;
		}else{
			kitchenDrawer.Show();
			isOpenKitchenDrawer = true;
		}
	}
	public void CommonTouchAction2D(Transform _2Dhit)
	{
		TouchAction2D(_2Dhit);
	}
	protected virtual void TouchAction2D(Transform _hit){}

	protected int loadingNo {get; set;}
	protected int serifLength {get; set;}
	protected GameTextData.CharaName loadingCharaInfo {get; set;}
	protected GameTextData.CharaFaceType loadingFaceInfo {get; set;}

	protected void SetLoadDataPlace(int _no, GameTextData.CharaName _name = GameTextData.CharaName.none)
	{
		loadingNo = _no;
		loadingCharaInfo = _name;
	}
	/// <summary>
	/// Appends this conversation's lines to the three lists without clearing them. serifLength
	/// comes from this conversation alone (4 lines give 3), so the lists are expected to be empty,
	/// as ResetConversation leaves them.
	/// </summary>
	protected void LoadStageConversationSerif(int _no)
	{
		loadingNo = _no;
		var data = StageSerifData.Conversation[_no];
		serifLength = data.longText.Count - 1;

		for(int i = 0; i < data.longText.Count; i++)
		{
			serifList.Add(data.longText[i].Serif);
			charaList.Add(data.longText[i].Chara);
			faceTypeList.Add(data.longText[i].Face);
		}
	}

	protected List<string> chooseWord {get; set;}
	protected int insertLength {get; set;}
	protected virtual void LoadInsertTrueReaction(int _no)
	{
		var text = ReactionTextData[_no].TrueText;
		var length = text.Count;
		insertLength = length;
		for(int i = length-1; 0 <= i; i--)
		{
			serifList.Insert(serifCount, text[i].Serif);
			charaList.Insert(serifCount, text[i].Chara);
			faceTypeList.Insert(serifCount, text[i].Face);
		}
		serifLength = serifList.Count - 1;
	}

	/// <summary>
	/// Same insertion as LoadInsertTrueReaction, using the bad reaction text for the same index.
	/// </summary>
	protected virtual void LoadInsertBadReaction(int _no)
	{
		var text = ReactionTextData[_no].BadText;
		var length = text.Count;
		insertLength = length;
		for(int i = length-1; 0 <= i; i--)
		{
			serifList.Insert(serifCount, text[i].Serif);
			charaList.Insert(serifCount, text[i].Chara);
			faceTypeList.Insert(serifCount, text[i].Face);
		}
		serifLength = serifList.Count - 1;
	}

	/// <summary>
	/// Blocks UI input for _time seconds, then unblocks it and runs _action if given. Finally it
	/// passes commonIterator to EndResetCoroutine, so callers store this iterator in commonIterator
	/// before starting it.
	/// </summary>
	protected IEnumerator HeartEffectWait(float _time, System.Action _action = null)
	{
		if(!Singleton<EscapeGameData.EscapeGame>.Instance.UIManager.IsNull()) Singleton<EscapeGameData.EscapeGame>.Instance.UIManager.EnableDefence();
		yield return new WaitForSeconds(_time);
		if(!Singleton<EscapeGameData.EscapeGame>.Instance.UIManager.IsNull()) Singleton<EscapeGameData.EscapeGame>.Instance.UIManager.DisableDefece();
		if(!_action.IsNull()) _action();
		Singleton<EscapeGameData.EscapeGame>.Instance.EndResetCoroutine(commonIterator);
	}
	protected virtual void AddEventWithEndChoose(){}
	/// <summary>
	/// While text is still being revealed, a press completes it; the next press calls converSation.
	/// Nothing happens when no conversation is set.
	/// </summary>
	public void AdbanceText()
	{
		if(converSation != null) {
			if(!Character.IsCompleteDispText) Character.ShowAllChar();
			else converSation();
		}
	}

	/// <summary>
	/// The reaction is inserted before converSation runs because converSation reads
	/// serifList[serifCount]. The correct choice plays the heart effect and shows the next line
	/// after 1.5 s. A wrong choice shows the next line at once, so converSation must be set. The
	/// HeartEffectWait call captures converSation's value at that moment.
	/// </summary>
	public virtual void AnswerCheckChoose(int _answerNo) 
	{
		var stageIndex = EscapeGameData.EscapeGame.NowStageNo -1;
		if(_answerNo == 正解ボタンの番号)
		{
			Singleton<EscapeGameData.EscapeGame>.Instance.Effet.LoveryHeartEffet();
			commonIterator = HeartEffectWait(1.5f, converSation);
			LoadInsertTrueReaction(stageIndex);
			EscapeGameSave.LoverySave();
		}else{
			LoadInsertBadReaction(stageIndex);
			commonIterator = null;
		}
		if(!commonIterator.IsNull()) StartCoroutine(commonIterator);
		else converSation();

		// The press is recorded for either answer, which is what SetPushedEffect reads on the next
		// start.
		EscapeGameSave.SavePushChooseBtn(_answerNo);
		UiManager.HideChooseWindow();
	}

	protected virtual void StageConversation()
	{
		// Reads the same index from all three parallel lists, so serifCount must be below their
		// shared length.
		var serif = serifList[serifCount];
		var chara = charaList[serifCount];
		var face = faceTypeList[serifCount];
		SendCharacterInfo(chara, face);
		Character.SetText(serif);
		if(conversationCounter != null) conversationCounter();
	}

	protected virtual void SerifCounter()
	{
		if(serifCount == 0) {
			setModeForGimmic = OnUpSerif.OFF;
			if(!startConverSationEvent.IsNull()) startConverSationEvent();
			Character.EnableUpSerif();
			Character.EnabledAdbanceBtn();
		}

		if(eventDictionary.ContainsKey(serifCount)) {
			if(!eventDictionary[serifCount].IsNull()) eventDictionary[serifCount]();
		}else if(serifCount == serifLength){
			if(!serifEndEvent.IsNull()) serifEndEvent();
			setModeForGimmic = OnUpSerif.On;
			Character.DisabledAdbanceBtn();
			ResetConversation();
			return;
		}
		serifCount ++;
	}

	protected void SetConversaion(System.Action _serif, System.Action _counter, System.Action _event = null)
	{
		// A null _serif leaves the current conversation untouched. Otherwise the delegates are
		// stored and the first line is shown at once.
		if(_serif.IsNull()) return;
		converSation = _serif;
		conversationCounter = _counter;
		serifEventAction = _event;
		converSation();
	}

	/// <summary>
	/// Returns all conversation state to empty, which LoadStageConversationSerif relies on before
	/// appending.
	/// </summary>
	protected void ResetConversation()
	{
		serifCount = 0;
		converSation = null;
		conversationCounter = null;
		startConverSationEvent = null;
		serifEventAction = null;
		serifEndEvent = null;
		eventTiming.Clear();
		serifList.Clear();
		charaList.Clear();
		faceTypeList.Clear();
		eventDictionary.Clear();
	}
	protected void HideSiho()
	{
		Character.HideShiho();
		// Removes itself from afterHideSerifDelegate, so each subscription runs only once.
		Character.afterHideSerifDelegate -= HideSiho;
	}

	/// <summary>
	/// The character and face are set before the text in all three short-line loaders.
	/// </summary>
	protected void LoadSetCommonShortSerif(int _no)
	{
		var serif = LoadCommomSerif(_no);
		var chara = LoadCommomSerifChara(_no);
		var face = LoadCommomSerifFace(_no);
		SendCharacterInfo(chara, face);
		Character.SetText(serif);
	}

	protected void LoadSetStageShortSerif(int _no)
	{
		var serif = LoadStageSerif(_no);
		var chara = LoadStageSerifChara(_no);
		var face = LoadStageSerifFace(_no);
		SendCharacterInfo(chara, face);
		Character.SetText(serif);
	}

	protected void LoadPerCharaShortSerif(int _no)
	{
		var serif = LoadPerCharaSerif(_no);
		var chara = LoadPerCharaSerifName(_no);
		var face = LoadPerCharaSerifFace(_no);
		SendCharacterInfo(chara, face);
		Character.SetText(serif);
	}

	protected void SendCharacterInfo(GameTextData.CharaName _name,
		GameTextData.CharaFaceType	_faceType = GameTextData.CharaFaceType.通常)
	{
		// FaceType is assigned before SetCharacter. When no face is given, it defaults to 通常.
		Character.FaceType = _faceType;
		Character.SetCharacter(_name);
	}

	private void SetCharactorsSerif(Transform _hit) 
	{
		if(_hit.name.Contains("Shiho")) {
			ShihoSerif();
		}
	}

	protected virtual void ShihoSerif()
	{
		var num = Random.Range(0, 3);
		Character.EnableUpSerif();
		LoadPerCharaShortSerif(num);
	}

	protected string LoadCommomSerif(int _no)
	{
		return CommonSerifData.ShortTextData[_no].Serif;
	}
	protected GameTextData.CharaName LoadCommomSerifChara(int _no)
	{
		return CommonSerifData.ShortTextData[_no].Chara;
	}
	protected GameTextData.CharaFaceType LoadCommomSerifFace(int _no)
	{
		return CommonSerifData.ShortTextData[_no].Face;
	}
	protected string LoadStageSerif(int _no)
	{
		return StageSerifData.ShortTextData[_no].Serif;
	}
	protected GameTextData.CharaName LoadStageSerifChara(int _no)
	{
		return StageSerifData.ShortTextData[_no].Chara;
	}
	protected GameTextData.CharaFaceType LoadStageSerifFace(int _no)
	{
		return StageSerifData.ShortTextData[_no].Face;
	}
	/// <summary>
	/// The conversation accessors take the conversation index first, then the line index within its
	/// longText.
	/// </summary>
	protected string LoadCommonConversation(int _oneNo, int _twoNo)
	{
		return CommonSerifData.Conversation[_oneNo].longText[_twoNo].Serif;
	}
	protected GameTextData.CharaName LoadCommonConversationChara(int _oneNo, int _twoNo)
	{
		return CommonSerifData.Conversation[_oneNo].longText[_twoNo].Chara;
	}
	protected GameTextData.CharaFaceType LoadCommonFace(int _oneNo, int _twoNo)
	{
		return CommonSerifData.Conversation[_oneNo].longText[_twoNo].Face;
	}
	protected string LoadStageConversation(int _oneNo, int _twoNo)
	{
		return StageSerifData.Conversation[_oneNo].longText[_twoNo].Serif;
	}
	protected GameTextData.CharaName LoadStageConversationChara(int _oneNo, int _twoNo)
	{
		return StageSerifData.Conversation[_oneNo].longText[_twoNo].Chara;
	}
	protected GameTextData.CharaFaceType LoadStageFace(int _oneNo, int _twoNo)
	{
		return StageSerifData.Conversation[_oneNo].longText[_twoNo].Face;
	}
	/// <summary>
	/// The per-character accessors always read CharaSerifData[0].
	/// </summary>
	protected string LoadPerCharaSerif(int _no)
	{
		return CharaSerifData[0].ShortTextData[_no].Serif;
	}
	protected GameTextData.CharaName LoadPerCharaSerifName(int _no)
	{
		return CharaSerifData[0].ShortTextData[_no].Chara;
	}
	protected GameTextData.CharaFaceType LoadPerCharaSerifFace(int _no)
	{
		return CharaSerifData[0].ShortTextData[_no].Face;
	}

	public virtual void RoomPointSerif(string _point)
	{
		// Enables remark display before matching the point, so an unknown point still enables it
		// but shows no line.
		Character.EnableUpSerif();
		if(_point == "Kitchen"){
			KitchenSerif();
		}else if(_point == "HallDoor"){
			HallSerif();
		}else if(_point == "RoomSofa"){
			RoomSofaSerif();
		}else if(_point == "RoomBed"){
			RoomBedSerif();
		}else if(_point == "WashStand"){
			WashStandSerif();
		}else if(_point == "Toilet"){
			ToiletSerif();
		}else if(_point == "RoomBath"){
			BathSerif();
		}
	}

	public virtual void ZoomUpSerifs(string _name)
	{
		// Returns while gimmick remarks are OFF (the flag SerifCounter sets during a conversation)
		// or while isConverSation is true. Otherwise the shared names are tested, then
		// PerGimmicUpSerif runs for every name.
		if(setModeForGimmic == OnUpSerif.OFF) {return;}
		if(EscapeGameData.EscapeGame.isConverSation == true) return;
		if(_name == "UpItemBox") {
			ItemBoxSerif();
		}else if(_name == "UpTenkey") {
			TenkeySerif();
		}else if(_name == "UpPatternTenkey") {
			PatternTenkeySerif();
		}

		PerGimmicUpSerif(_name);
	}

	protected virtual void PerGimmicUpSerif(string _name)
	{
		if(setModeForItemUp == OnUpSerif.OFF) {return;}  
		if(EscapeGameData.EscapeGame.isConverSation == true) return;
		// "st2itemFlower" is tested apart from the chain below; each other name matches at most
		// one branch.
		if(_name == "st2itemFlower") {
			St2FlowerSerif();
		}

		if(_name == "UpBread") {
				St3BreadSerif();
		}else if(_name == "UpBathWall") {
				St4BathWallSerif();
		}else if(_name == "UpPlant") {
				St5PlanteSerif();
		}else if(_name == "UpDuckDall") {
				St5DuckDallSerif();
			}else if(_name == "UpBord") {
				St6BordSerif();
			}else if(_name == "UpHouse") {
				St7MiniHouseSerif();
			}else if(_name == "UpPictureStand") {
				St7PictureStandSerif();
			}else if(_name == "UpBtnBase") {
				St8BtnBaseSerif();
			}else if(_name == "UpSnowMan") {
				St8SnowManSerif();
			}else if(_name == "UpBrushCup") {
				St8BlushSetSerif();
			}else if(_name == "UpBrushYellow") {
				St8YellowBlushSerif();
			}else if(_name == "UpBrushBlue") {
				St8BlusBlushSerif();
			}else if(_name == "UpBrushPurple") {
				St8PurpulBlushSerif();
			}else if(_name == "UpBottle") {
				St9BottleSerif();
			}else if(_name == "UpCoffee") {
				St10CoffeeSerif();
			}else if(_name == "UpCafeAulait") {
				St10CafeAulaitSerif();
			}else if(_name == "UpMilkCap") {
				St10MilkSerif();
			}else if(_name == "UpPictureFrame") {
				St11HintMemoSerif();
			}else if(_name == "UpPenCase") {
				St11CaseSerif();
			}else if(_name == "UpClips") {
				St12ClipSerif();
			}else if(_name == "Upst12ItemBox") {
				St12BigBoxSerif();
			}else if(_name == "UpNote") {
				St13HintNoteSerif();
			}else if(_name == "Upst14HintMemo") {
				St14HintMemoSerif();
			}else if(_name == "UpToiPot") {
				St14ToiPotSerif();
			}else if(_name == "UpHintCushion") {
				St14CushionSerif();
			}else if(_name == "UpRedFlowerPot") {
				St14RedFlowerSerif();
			}else if(_name == "UpYellowFlowerPot") {
				St14YellowFlowerSerif();
			}else if(_name == "UpToiFlowerPot") {
				St14ToiFlowerSerif();
			}else if(_name == "UpToaster") {
				St15TosterSerif();
			}else if(_name == "UpAdressMemo") {
				St16HintMemoSerif();
			}else if(_name == "UpBathPowder") {
				St17BathPawderSerif();
			}else if(_name == "UpDac") {
				St17ToiDacSerif();
			}else if(_name == "UpUmbrella") {
				St18UmbrellaSerif();
			}else if(_name == "UpShampoo") {
				St18ShampooSerif();
			}else if(_name == "UpHintBord") {
				St19WhiteBordSerif();
			}else if(_name == "UpHintPanel") {
				St19DolphinHintSerif();
			}else if(_name == "UpHintCan") {
				St19HintCanSerif();
			}
	}
	public virtual void ItemUpSerifs(string _name)
	{
		if(setModeForItemUp == OnUpSerif.OFF) {return;}
		if(EscapeGameData.EscapeGame.isConverSation == true) return;
		// Stage item names are checked first, then the shared letter and key names.
		PerStageItemUpSerif(_name);

		if(_name == "itemLeter") {
			LetterSerif();
		}else if(_name == "itemKey") {
			KeySerif();
		}
	}

	protected virtual void PerStageItemUpSerif(string _name)
	{
		if(setModeForItemUp == OnUpSerif.OFF) {return;}
		if(EscapeGameData.EscapeGame.isConverSation == true) return;

		if(_name == "st2itemFlower") {
			St2FlowerSerif();
		}else if(_name == "st4BasePaper") {
			St4SheelBsseSerif();
		}else if(_name == "st4itemWallDeko") {
			St4SheelSerif();
		}else if(_name == "st5itemBattery") {
			St5BatterySerif();
		}else if(_name == "st6itemMarkPaper") {
			St6memoSerif();
		}else if(_name == "st7itemPostCard") {
			St7ColorFullPaperSerif();
		}else if(_name == "st8itemBottun0") {
			St8TwoHallButtonSerif();
		}else if(_name == "st8itemBottun1") {
			St8ThreeHallButtonSerif();
		}else if(_name == "st8itemBottun2") {
			St8FourHallButtonSerif();
		}else if(_name == "st9itemMemo") {
			St9HintMemoSerif();
		}else if(_name.Contains("st11itemPolish")) {
			St11CosmeticSerif();
		}else if(_name == "st12itemLighter") {
			St12LighterSerif();
		}else if(_name == "st13itemStamp0") {
			St13StampSerif();
		}else if(_name == "st13itemStamp1") {
			St13StampWithInkSerif();
		}else if(_name == "st13itemInk") {
			St13InkSerif();
		}else if(_name == "st14itemFlower") {
			St14ItemToiFlowerSerif();
		}else if(_name == "st15itemPanOnDish") {
			St15BreadSerif();
		}else if(_name == "st15itemPan") {
			St15GrilBreadSerif();
		}else if(_name == "st16itemSlipperLeft") {
			St16SliooerLeftSerif();
		}else if(_name == "st16itemSlipperRight") {
			St16SliooerRightSerif();
		}else if(_name == "st16itemSlipper") {
			St16SliooerSerif();
		}else if(_name == "st17itemBathPawder") {
			St17BathPawderSerif();
		}else if(_name == "st17itemSeal") {
			St17SheelSerif();
		}else if(_name == "st18itemMemo") {
			St18HintMemoSerif();
		}else if(_name == "st19HintMemo") {
			St19HintPaperSerif();
		}

	}
	protected virtual void KitchenSerif()
	{
		// The upper bound is excluded, so this picks 0 or 1. Each room has its own pair: hall 2–3,
		// wash stand 4–5, bed 6–7, sofa 8–9, toilet 10–11, bath 12–13.
		LoadSetCommonShortSerif(Random.Range(0,2));
	}
	protected virtual void HallSerif()
	{
		LoadSetCommonShortSerif(Random.Range(2,4));
	}
	protected virtual void WashStandSerif()
	{
		LoadSetCommonShortSerif(Random.Range(4,6));
	}
	protected virtual void RoomBedSerif()
	{
		LoadSetCommonShortSerif(Random.Range(6,8));
	}
	protected virtual void RoomSofaSerif()
	{
		LoadSetCommonShortSerif(Random.Range(8,10));
	}
	protected virtual void ToiletSerif()
	{
		LoadSetCommonShortSerif(Random.Range(10,12));
	}
	protected virtual void BathSerif()
	{
		LoadSetCommonShortSerif(Random.Range(12,14));
	}
	protected virtual void ItemBoxSerif()
	{
		// Fixed common line indices: item box 15, tenkey 19, pattern tenkey 25.
		LoadSetCommonShortSerif(15);
	}
	protected virtual void TenkeySerif()
	{
		LoadSetCommonShortSerif(19);
	}
	protected virtual void PatternTenkeySerif()
	{
		LoadSetCommonShortSerif(25);
	}
	protected virtual void St4BathWallSerif()
	{
		// Stage indices point into the current stage's own table, so different stages can reuse
		// the same index.
		LoadSetStageShortSerif(0);
	}
	protected virtual void St5PlanteSerif()
	{
		LoadSetStageShortSerif(0);
	}

	protected virtual void St5DuckDallSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St6BordSerif()
	{
		LoadSetStageShortSerif(0);
	}

	protected virtual void St7MiniHouseSerif()
	{
		LoadSetStageShortSerif(0);
	}

	protected virtual void St7PictureStandSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St8BtnBaseSerif()
	{
		// This one reads the common table, not the stage table.
		LoadSetCommonShortSerif(24);
	}
	protected virtual void St8SnowManSerif()
	{
		LoadSetStageShortSerif(0);
	}

	protected virtual void St8BlushSetSerif()
	{
		LoadSetStageShortSerif(1);
	}

	protected virtual void St8YellowBlushSerif()
	{
		LoadSetStageShortSerif(2);
	}

	protected virtual void St8BlusBlushSerif()
	{
		LoadSetStageShortSerif(3);
	}

	protected virtual void St8PurpulBlushSerif()
	{
		LoadSetStageShortSerif(4);
	}

	protected virtual void St9BottleSerif()
	{
		LoadSetStageShortSerif(0);
	}

	protected virtual void St10CoffeeSerif()
	{
		LoadSetStageShortSerif(0);
	}

	protected virtual void St10CafeAulaitSerif()
	{
		LoadSetStageShortSerif(1);
	}

	protected virtual void St10MilkSerif()
	{
		LoadSetStageShortSerif(2);
	}

	protected virtual void St11HintMemoSerif()
	{
		LoadSetStageShortSerif(0);
	}

	protected virtual void St11CaseSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St12ClipSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St12BigBoxSerif()
	{
		LoadSetStageShortSerif(2);
	}

	protected virtual void St13HintNoteSerif()
	{
		LoadSetStageShortSerif(0);
	}
	protected virtual void St14HintMemoSerif()
	{
		LoadSetStageShortSerif(0);
	}
	protected virtual void St14ToiPotSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St14CushionSerif()
	{
		LoadSetStageShortSerif(2);
	}
	protected virtual void St14RedFlowerSerif()
	{
		LoadSetStageShortSerif(3);
	}
	protected virtual void St14YellowFlowerSerif()
	{
		LoadSetStageShortSerif(4);
	}
	protected virtual void St14ToiFlowerSerif()
	{
		LoadSetStageShortSerif(5);
	}
	protected virtual void St15TosterSerif()
	{
		LoadSetStageShortSerif(0);
	}
	protected virtual void St16HintMemoSerif()
	{
		LoadSetStageShortSerif(0);
	}
	protected virtual void St17ToiDacSerif()
	{
		LoadSetStageShortSerif(2);
	}
	protected virtual void St18UmbrellaSerif()
	{
		LoadSetStageShortSerif(0);
	}
	protected virtual void St18ShampooSerif()
	{
		LoadSetStageShortSerif(2);
	}
	protected virtual void St19WhiteBordSerif()
	{
		LoadSetStageShortSerif(0);
	}
	protected virtual void St19DolphinHintSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St19HintCanSerif()
	{
		LoadSetStageShortSerif(2);
	}
	 
	protected virtual void LetterSerif()
	{
		LoadSetCommonShortSerif(14);
	}
	protected virtual void KeySerif()
	{
		LoadSetCommonShortSerif(17);
	}

	protected virtual void St2FlowerSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St3BreadSerif()
	{
		LoadSetStageShortSerif(0);
	}

	protected virtual void St4SheelBsseSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St4SheelSerif()
	{
		LoadSetStageShortSerif(2);
	}
	protected virtual void St5BatterySerif()
	{
		LoadSetStageShortSerif(2);
	}

	protected virtual void St6memoSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St7ColorFullPaperSerif()
	{
		LoadSetStageShortSerif(2);
	}
	protected virtual void St8TwoHallButtonSerif()
	{
		LoadSetStageShortSerif(5);
	}
	protected virtual void St8ThreeHallButtonSerif()
	{
		LoadSetStageShortSerif(6);
	}
	protected virtual void St8FourHallButtonSerif()
	{
		LoadSetStageShortSerif(7);
	}
	protected virtual void St9HintMemoSerif()
	{
		LoadSetStageShortSerif(3);
	}
	protected virtual void St11CosmeticSerif()
	{
		LoadSetStageShortSerif(2);
	}
	protected virtual void St12LighterSerif()
	{
		LoadSetStageShortSerif(3);
	}
	protected virtual void St13StampSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St13StampWithInkSerif()
	{
		LoadSetStageShortSerif(2);
	}
	protected virtual void St13InkSerif()
	{
		LoadSetStageShortSerif(3);
	}
	protected virtual void St14ItemToiFlowerSerif()
	{
		LoadSetStageShortSerif(6);
	}
	protected virtual void St15BreadSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St15GrilBreadSerif()
	{
		LoadSetStageShortSerif(2);
	}
	protected virtual void St16SliooerLeftSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St16SliooerRightSerif()
	{
		LoadSetStageShortSerif(2);
	}
	protected virtual void St16SliooerSerif()
	{
		LoadSetStageShortSerif(3);
	}
	protected virtual void St17BathPawderSerif()
	{
		LoadSetStageShortSerif(1);
	}
	protected virtual void St17SheelSerif()
	{
		LoadSetStageShortSerif(3);
	}
	protected virtual void St18HintMemoSerif()
	{
		LoadSetStageShortSerif(3);
	}
	protected virtual void St19HintPaperSerif()
	{
		LoadSetStageShortSerif(3);
	}
}
