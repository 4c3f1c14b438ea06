// Test support: one stage scene "stN" as Unity holds it — the real managers, created in script-execution order,
// with their serialized fields wired — plus the player's moves (taps, button presses) on it.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using EscapeGameData;

public class StageScene
{
	public int Stage;
	public EscapeGame Game;
	public GameManager Manager;
	public UIManager UI;
	public BtnManager Btn;
	public Character Character;
	public ItemManager Items;
	public Room Room;
	public EscapeGameSave Save;
	public Effect Effect;
	public AdManager Ads;
	public AdWebViewMenu HintView;
	public PlayerAction Player;
	public Camera MainCamera, UICamera;
	public Transform UIRoot, ZoomParent, ItemZoomParent;
	public Transform[] Rooms = new Transform[8];
	public GameObject ToolBar, Joint, Menu, MenuCollider, WordsCollider, ItemMemory, Hint, Words, Heart, ItemBoxClose, ItemBoxOpen, UpItemBox;
	public UISprite FadeAnime, UIDefence;
	public tk2dSprite Defence;
	public UIPanel ChoosingWindow;
	public UILabel Location, WordsText;
	public UI2DSprite Shiho;
	public UISprite[] OwnItems = new UISprite[4], OwnItemBoxes = new UISprite[4], ChooseSprites = new UISprite[2];
	public UIEventTrigger[] ItemBoxes = new UIEventTrigger[4], ChooseButtons = new UIEventTrigger[2], ClearButtons = new UIEventTrigger[2];
	public UIEventTrigger LeftArrow, RightArrow, ZoomClose, ItemClose, WordsClose, WordsAdvance, MenuButton, MenuClose,
		HintButton, HintClose, MenuHome, MenuSelect, Next, Retry, Home, Select, InputOk;
	public GameObject InputWindow;
	public UIInput TextInput;
	int ups;

	public static Type StageType(int stage) { return typeof(GameManager).Assembly.GetType("Stage" + stage); }

	// Resets the engine to scene "stN", builds it (extra runs inside the same Build, before any Awake) — no frames run yet.
	public static StageScene Build(int stage, Action<StageScene> extra = null)
	{
		var s = new StageScene { Stage = stage };
		EngineHost.Reset("st" + stage);
		EngineHost.Build(() => s.Make(extra));
		return s;
	}

	// Build, then run 0.5 s: the room is set, the fade is gone and the opening talk shows its first line.
	public static StageScene Start(int stage, Action<StageScene> extra = null)
	{
		var s = Build(stage, extra);
		EngineHost.RunSeconds(0.5f);
		return s;
	}

	static GameObject Go(string name, Transform parent) { var g = new GameObject(name); if (parent != null) g.transform.SetParent(parent, false); return g; }

	// An NGUI button: widget T + BoxCollider + UIEventTrigger whose onClick calls target.method.
	static UIEventTrigger Button<T>(string name, MonoBehaviour target, string method, Transform parent) where T : UIWidget
	{
		var b = SceneFile.Button(name, target, method, parent);
		b.gameObject.AddComponent<T>();
		return b;
	}
	static T W<T>(UIEventTrigger b) where T : Component { return b.GetComponent<T>(); }

	void Make(Action<StageScene> extra)
	{
		// script execution order = creation order (see STAGESCENE.md)
		Game = Make<EscapeGame>("EscapeGame", null);
		MainCamera = Make<Camera>("Main Camera", null);
		MainCamera.gameObject.tag = "MainCamera";
		MainCamera.transform.position = new Vector3(3.2f, 4.8f, -10f);
		MainCamera.gameObject.AddComponent<tk2dCamera>();
		MainCamera.gameObject.AddComponent<Animation>();
		var bg = Make<tk2dCamera>("BgCamera", null);
		UICamera = Make<Camera>("UICamera", null);
		var uiCam = UICamera.gameObject.AddComponent<UICamera>();
		UIRoot = Go("UI Root", null).transform;

		Room = Make<Room>("Room", null);
		for (int i = 0; i < 8; i++)
		{
			Rooms[i] = Go("Room" + i, Room.transform).transform;
			Rooms[i].localPosition = new Vector3(20f * i, 0f, 0f);
		}
		ZoomParent = Go("ZoomParent", null).transform;
		ItemZoomParent = Go("ItemZoomParent", null).transform;
		SceneFile.Set(Room, "zoomParent", ZoomParent.gameObject);
		SceneFile.Set(Room, "itemZoomParent", ItemZoomParent.gameObject);

		Character = Make<Character>("Character", UIRoot);
		Items = Make<ItemManager>("ItemManager", UIRoot);
		Save = Make<EscapeGameSave>("EscapeGameSave", null);
		Effect = Make<Effect>("Effect", null);
		Ads = Make<AdManager>("AdManager", null);
		SceneFile.Set(Ads, "setting", Resources.Load<AdSetting>("Data/AdSetting"));
		Make<Camera>("AdCamera", Ads.transform).gameObject.AddComponent<tk2dCamera>();
		UI = Make<UIManager>("UIManager", UIRoot);
		Btn = Make<BtnManager>("BtnManager", UIRoot);
		Manager = (GameManager)Go("GameManager", null).AddComponent(StageType(Stage));
		Player = Make<PlayerAction>("PlayerAction", null);

		// character, words window
		SceneFile.Set(Character, "gameData", Resources.Load<GameData>("Data/GameData"));
		SceneFile.Set(Character, "intervalCharacterDisp", 0.05f);
		Shiho = Make<UI2DSprite>("Shiho", UIRoot);
		SceneFile.Set(Character, "shiho", Shiho);
		SceneFile.Set(Character, "face", Make<UISprite>("Face", Shiho.transform));
		Words = Go("Words", UIRoot);
		WordsText = Make<UILabel>("WordsText", Words.transform);
		SceneFile.Set(Character, "wordsText", WordsText);
		Character.words = Words;
		var plates = new UISprite[2];
		var names = new UILabel[2];
		for (int i = 0; i < 2; i++) { plates[i] = Make<UISprite>("NamePlate" + i, Words.transform); names[i] = Make<UILabel>("NameLabel" + i, plates[i].transform); }
		SceneFile.Set(Character, "namePlate", plates);
		SceneFile.Set(Character, "nameLabel", names);

		// tool bar with the four item slots
		ToolBar = Go("ToolBar", UIRoot);
		for (int i = 0; i < 4; i++)
		{
			ItemBoxes[i] = Button<UISprite>("OwnItemBox" + (i + 1), Items, "OnPushItemBox", ToolBar.transform);
			OwnItemBoxes[i] = W<UISprite>(ItemBoxes[i]);
			OwnItems[i] = Make<UISprite>("OwnItem" + (i + 1), ItemBoxes[i].transform);
			OwnItems[i].enabled = false;
		}
		var btn = new UI2DSprite[4];
		LeftArrow = Button<UI2DSprite>("LeftArrow", Btn, "OnPressLeftArrow", ToolBar.transform);
		RightArrow = Button<UI2DSprite>("RightArrow", Btn, "OnPressRightArrow", ToolBar.transform);
		ZoomClose = Button<UI2DSprite>("ZoomClose", Btn, "OnPressZoomCloseBtn", ToolBar.transform);
		ItemClose = Button<UI2DSprite>("ItemZoomClose", Btn, "OnPressItemZoomCloseBtn", ToolBar.transform);
		btn[0] = W<UI2DSprite>(LeftArrow); btn[1] = W<UI2DSprite>(RightArrow); btn[2] = W<UI2DSprite>(ZoomClose); btn[3] = W<UI2DSprite>(ItemClose);
		Btn.btn = btn;
		MenuButton = Button<UI2DSprite>("MenuButton", Btn, "OnOpenMenu", ToolBar.transform);
		SceneFile.Set(Btn, "btnMenu", W<UI2DSprite>(MenuButton));
		WordsClose = Button<UI2DSprite>("WordsClose", Btn, "OnPressWordsClose", ToolBar.transform);
		WordsAdvance = Button<UI2DSprite>("WordsAdvance", Character, "AdbanceText", ToolBar.transform);
		Btn.wordsClose = W<UI2DSprite>(WordsClose);
		Btn.wordsAdbance = W<UI2DSprite>(WordsAdvance);
		Location = Make<UILabel>("LocationLabel", ToolBar.transform);

		// joint (shown after a clear), clear buttons
		Joint = Go("Joint", UIRoot);
		Next = Button<UI2DSprite>("NextButton", UI, "Next_Secene", Joint.transform);
		Retry = Button<UI2DSprite>("RetryButton", UI, "Retry_Secene", Joint.transform);
		Home = Button<UI2DSprite>("HomeButton", UI, "GoToHome", Joint.transform);
		Select = Button<UI2DSprite>("SelectButton", UI, "GoToSelect", Joint.transform);
		SceneFile.Set(Btn, "jointBtns", new[] { Go("JointAdButtons", Joint.transform), Go("JointButtons", Joint.transform) });
		SceneFile.Set(Save, "jointObj", Joint);
		SceneFile.Set(Save, "jointBtns", new[] { W<UI2DSprite>(Next), W<UI2DSprite>(Retry) });
		var clear = new UI2DSprite[2];
		for (int i = 0; i < 2; i++)
		{
			ClearButtons[i] = Button<UI2DSprite>("ClearButton" + i, Btn, "DisableClearBtn", UIRoot);
			clear[i] = W<UI2DSprite>(ClearButtons[i]);
			clear[i].alpha = 0f;
			ClearButtons[i].collider.enabled = false;
		}
		SceneFile.Set(Btn, "clearBtns", clear);

		// menu and hint
		Menu = Go("Menu", UIRoot);
		MenuClose = Button<UI2DSprite>("MenuClose", Btn, "OnCloseMenu", Menu.transform);
		HintButton = Button<UI2DSprite>("HintButton", UI, "ShowHint", Menu.transform);
		MenuHome = Button<UI2DSprite>("MenuHome", UI, "GoToHome", Menu.transform);
		MenuSelect = Button<UI2DSprite>("MenuSelect", UI, "GoToSelect", Menu.transform);
		MenuCollider = Go("MenuCollider", UIRoot);
		MenuCollider.AddComponent<BoxCollider>();
		Hint = Go("Hint", UIRoot);
		HintView = Make<AdWebViewMenu>("HintView", Hint.transform);
		SceneFile.Set(HintView, "uicamera", uiCam);
		HintClose = Button<UI2DSprite>("HintClose", UI, "HideHint", Hint.transform);
		WordsCollider = Button<UISprite>("WordsCollider", Character, "AdbanceText", Words.transform).gameObject;
		FadeAnime = Make<UISprite>("FadeAnime", UIRoot);
		FadeAnime.gameObject.AddComponent<BoxCollider>();
		FadeAnime.color = new Color(0f, 0f, 0f, 1f);
		UIDefence = Make<UISprite>("UIDefenceCollider", UIRoot);
		UIDefence.gameObject.AddComponent<BoxCollider>();
		Defence = Make<tk2dSprite>("DefenceCollider", null);
		Defence.gameObject.AddComponent<BoxCollider>();
		ItemMemory = Go("ItemMemory", UIRoot);

		// choice window (hidden until the stage's event line)
		ChoosingWindow = Make<UIPanel>("ChoosingWindow", UIRoot);
		var labels = new UILabel[2];
		for (int i = 0; i < 2; i++)
		{
			ChooseButtons[i] = Button<UISprite>("ChooseAnswer" + i, UI, "SendChooseAnswer", ChoosingWindow.transform);
			ChooseSprites[i] = W<UISprite>(ChooseButtons[i]);
			labels[i] = Make<UILabel>("ChooseLabel" + i, ChooseButtons[i].transform);
		}
		ChoosingWindow.gameObject.SetActive(false);

		SceneFile.Set(UI, "inActivs", new[] { ToolBar, Joint, Menu, MenuCollider, WordsCollider, FadeAnime.gameObject, UIDefence.gameObject, ItemMemory, Hint });
		UI.defenceCollier = Defence;
		UI.uIDefenceCollider = UIDefence;
		UI.fadeAnime = FadeAnime;
		SceneFile.Set(UI, "hintView", HintView);
		SceneFile.Set(UI, "locationLabel", Location);
		SceneFile.Set(UI, "choosingWindow", ChoosingWindow);
		SceneFile.Set(UI, "chooseBtn", ChooseSprites);
		SceneFile.Set(UI, "chooseLabel", labels);
		SceneFile.Set(UI, "menuStageNo", new[] { Make<UISprite>("MenuStageNo0", Menu.transform), Make<UISprite>("MenuStageNo1", Menu.transform) });
		SceneFile.Set(UI, "jointStageNo", new[] { Make<UISprite>("JointStageNo0", Joint.transform), Make<UISprite>("JointStageNo1", Joint.transform) });
		InputWindow = Go("UIInput", UIRoot);
		TextInput = Make<UIInput>("PlayerInput", InputWindow.transform);
		TextInput.gameObject.AddComponent<BoxCollider>();
		InputOk = Button<UI2DSprite>("InputOkBtn", UI, "AnswerCheckWord", InputWindow.transform);
		SceneFile.Set(UI, "uiInput", InputWindow);
		SceneFile.Set(UI, "playerInput", TextInput);
		SceneFile.Set(UI, "inputOkBtn", W<UI2DSprite>(InputOk));
		InputWindow.SetActive(false);
		Fill(UI, 2);
		// BtnManager : UIManager holds its own copies of UIManager's serialized fields: the same objects
		foreach (FieldInfo u in typeof(UIManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			if (Serialized(u)) u.SetValue(Btn, u.GetValue(UI));

		// effects, the generic item box of GameManager (in zoom "UpItemBox"), player input
		Heart = Go("HeartEffect", UIRoot);
		Heart.AddComponent<Animation>();
		SceneFile.Set(Effect, "hearteffet", new System.Collections.Generic.List<GameObject> { Heart });
		var gnaw = Go("GnawEffect", UIRoot);
		gnaw.AddComponent<Animation>();
		SceneFile.Set(Effect, "gnawEffect", gnaw);
		UpItemBox = ZoomUp("UpItemBox");
		ItemBoxClose = Go("ItemBoxClose", UpItemBox.transform);
		ItemBoxClose.AddComponent<BoxCollider>();
		ItemBoxOpen = Go("ItemBoxOpen", UpItemBox.transform);
		ItemBoxOpen.AddComponent<BoxCollider>();
		ItemBoxOpen.SetActive(false);
		SceneFile.Set(Manager, "itemBox", new[] { ItemBoxClose, ItemBoxOpen });
		SceneFile.Set(Player, "tk2dCamera", MainCamera.GetComponent<tk2dCamera>());
		SceneFile.Set(Player, "bgCamera", bg);
		SceneFile.Set(Player, "uiCamera", uiCam);
		Player.p_スワイプを使うか = PlayerAction.isUseSwipe.使用しない;
		Player.p_加速度は必要か = PlayerAction.isUseAccelerate.取得しない;

		if (extra != null) extra(this);
		Fill(Btn, 2); Fill(Character, 2); Fill(Effect, 2); Fill(Save, 2); Fill(HintView, 2); Fill(Manager, 5);
	}

	static bool Serialized(FieldInfo f)
	{
		if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute))) return false;
		return f.IsPublic || f.IsDefined(typeof(SerializeField));
	}

	// Fills every still-empty serialized field of c declared below MonoBehaviour: a component → a new child object named
	// after the field holding it, GameObject → new child, Sprite → new Sprite named after the field, arrays/lists → count such;
	// other null strings/arrays/lists become empty, as Unity's serializer leaves them.
	public static void Fill(Component c, int count)
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!Serialized(f)) continue;
				object v = f.GetValue(c);
				Type ft = f.FieldType;
				if (ft.IsArray && Fillable(ft.GetElementType()) && (v == null || ((Array)v).Length == 0))
				{
					Array a = Array.CreateInstance(ft.GetElementType(), count);
					for (int i = 0; i < count; i++) a.SetValue(New(ft.GetElementType(), f.Name + i, c.transform), i);
					f.SetValue(c, a);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) && Fillable(ft.GetGenericArguments()[0]) && (v == null || ((IList)v).Count == 0))
				{
					var l = (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < count; i++) l.Add(New(ft.GetGenericArguments()[0], f.Name + i, c.transform));
					f.SetValue(c, l);
				}
				else if (Fillable(ft) && (v == null || (v is UnityEngine.Object o && o == null)))
					f.SetValue(c, New(ft, f.Name, c.transform));
				else if (v == null && ft == typeof(string)) f.SetValue(c, "");
				else if (v == null && (ft.IsArray || typeof(IList).IsAssignableFrom(ft)))
					f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
			}
	}

	static bool Fillable(Type t) { return typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || t == typeof(Sprite); }

	static object New(Type t, string name, Transform parent)
	{
		if (t == typeof(Sprite)) return new Sprite { name = name };
		GameObject g = Go(name, parent);
		if (t == typeof(GameObject)) return g;
		if (t == typeof(Transform)) return g.transform;
		return g.GetComponent(t) ?? g.AddComponent(t);
	}

	// ---- stage objects (call inside extra) ----

	// An object in room r that a tap reaches through PlayerAction (3D collider) → GameManager.CommonTouchAction.
	public GameObject RoomObject(int room, string name)
	{
		GameObject g = Go(name, Rooms[room]);
		g.AddComponent<BoxCollider>();
		return g;
	}
	public ZoomPoint ZoomPoint(int room, string bgName) { return Make<ZoomPoint>(bgName, Rooms[room]); }
	public ItemZoomPoint ItemZoomPoint(int room, string bgName) { return Make<ItemZoomPoint>(bgName, Rooms[room]); }
	public SerifPoint SerifPoint(int room, string serifName) { return Make<SerifPoint>(serifName, Rooms[room]); }

	// A pick-up "Item"+n in room r: a SpriteRenderer whose sprite is named spriteName (the item's name), with a collider.
	public SpriteRenderer Item(int room, int n, string spriteName)
	{
		var r = Make<SpriteRenderer>("Item" + n, Rooms[room]);
		r.sprite = new Sprite { name = spriteName };
		r.gameObject.AddComponent<BoxCollider>();
		return r;
	}

	// A zoom view (child of ZoomParent, off screen until zoomed) and an item view "Item_"+itemName (child of ItemZoomParent).
	public GameObject ZoomUp(string upName) { return Off(Go(upName, ZoomParent)); }
	public GameObject ItemUp(string itemName) { return Off(Go("Item_" + itemName, ItemZoomParent)); }
	GameObject Off(GameObject g) { g.transform.localPosition = new Vector3(-100f, -20f * ++ups, 0f); return g; }

	// Whether a zoom / item view sits at the camera point (where Room moves the one shown).
	public static bool IsUp(GameObject view)
	{
		Vector3 p = view.transform.localPosition;
		return Math.Abs(p.x - 3.2f) < 0.01f && Math.Abs(p.y - 4.8f) < 0.01f;
	}

	// ---- the player's moves ----

	public void Tap(GameObject go) { EngineHost.Tap(go); }

	// Presses an NGUI button, then one frame passes. Fails if the button can't be pressed (inactive / collider off).
	public void Press(UIEventTrigger button)
	{
		if (!button.Click()) throw new InvalidOperationException(button.name + " can't be pressed");
		EngineHost.RunFrames(1);
	}

	public int RightAnswer { get { return GameTest.Get<int>(Manager, "正解ボタンの番号"); } }
	public bool Talking { get { return EscapeGame.isConverSation; } }
	public bool Choosing { get { return ChoosingWindow.gameObject.activeSelf; } }

	// One tap on the talk's advance button (the first shows the whole line, the next goes on); false if it isn't there.
	public bool Advance()
	{
		bool ok = WordsAdvance.Click();
		EngineHost.RunFrames(1);
		return ok;
	}

	public void AdvanceToChoice()
	{
		for (int n = 0; !Choosing; n++)
			if (n > 400 || !Advance()) throw new InvalidOperationException("no choice window (stage " + Stage + ", line " + GameTest.Get<int>(Manager, "serifCount") + ")");
	}

	// Presses the right (正解ボタンの番号) or the other choice, then waits out the heart effect.
	public void Choose(bool right)
	{
		Press(ChooseButtons[right ? RightAnswer : 1 - RightAnswer]);
		EngineHost.RunSeconds(1.6f);
	}

	// Taps until the talk ends, then closes the words window as a player does.
	public void FinishTalk()
	{
		for (int n = 0; Talking; n++)
			if (n > 400 || !Advance()) throw new InvalidOperationException("talk doesn't end (stage " + Stage + ")");
		for (int n = 0; Words.activeSelf && n < 5; n++) Press(WordsClose);
	}

	public void PlayOpeningTalk(bool rightAnswer)
	{
		AdvanceToChoice();
		Choose(rightAnswer);
		FinishTalk();
	}
}
