// Scenes outside the stages as their scene files hold them (built inside EngineHost.Build, fields wired before Awake).
using System.Collections.Generic;
using UnityEngine;
using EscapeGameData;
using static GameTest;

/// <summary>
/// Builds the scenes outside the stages for the flow tests: the opening, stage select, ending, and
/// single-component end and result screens. Each builder runs inside EngineHost.Build, so every
/// field is set before any Awake runs, and returns a holder with the objects a test drives or
/// checks. Every builder first calls Common, then creates objects, sets serialized fields by name
/// with Set, and makes buttons whose clicks go to a named method of a component.
/// </summary>
public static class FlowScenes
{
	/// <summary>
	/// Called first inside each Build, so the EscapeGame and AudioController objects exist before
	/// the scene's own components are made.
	/// </summary>
	static void Common() { new GameObject("EscapeGame").AddComponent<EscapeGame>(); new GameObject("AudioController").AddComponent<AudioController>(); }

	/// <summary>
	/// Makes widget T; alpha 0 is passed for objects that start hidden. With collider, it also gets
	/// a BoxCollider so it can take a touch.
	/// </summary>
	public static T W<T>(string name, Transform parent, float alpha = 1f, bool collider = false) where T : UIRect
	{
		T w = Make<T>(name, parent);
		w.alpha = alpha;
		if (collider) w.gameObject.AddComponent<BoxCollider>();
		return w;
	}

	public static Sprite[] Sprites(string name, int n)
	{
		var s = new Sprite[n];
		// Names run name plus index, e.g. Sprites("future", 3) gives future0, future1 and future2.
		for (int i = 0; i < n; i++) s[i] = new Sprite { name = name + i };
		return s;
	}

	public class Op { public Opening Opening; public UIEventTrigger Advance; public UILabel Label; public TypewriterEffect Writer; public UISprite Fade; public UI2DSprite Letter, Flush; public UI2DSprite[] Pictures; public Sprite[] Future; public string[] Text; }

	// Line events: 2 letter in, 4 and 5 pictures (OpImageChange), 6 letter out, 8 flash of the future.
	public static Op Opening()
	{
		var s = new Op();
		EngineHost.Build(() =>
		{
			Common();
			var o = s.Opening = Make<Opening>("Opening");
			var change = Make<OpImageChange>("OpImageChange");
			s.Text = new string[11];
			for (int i = 0; i < 11; i++) s.Text[i] = "OP line " + i;
			s.Label = Make<UILabel>("Label");
			s.Label.text = s.Text[0];
			s.Writer = s.Label.gameObject.AddComponent<TypewriterEffect>();
			// When the typewriter finishes a line, it calls the opening's ReInvailCollider.
			s.Writer.onFinished.Add(new EventDelegate(o, "ReInvailCollider"));
			s.Advance = Button("AdvanceCollider", o, "AdbaceText");
			s.Pictures = new UI2DSprite[3];
			for (int i = 0; i < 3; i++) s.Pictures[i] = W<UI2DSprite>("Picture" + i, null, 0f);
			var events = new List<EventDelegate>();
			// One delegate per text line, so each index matches its line; the empty ones do
			// nothing.
			for (int i = 0; i < 11; i++) events.Add(new EventDelegate());
			events[2] = new EventDelegate(o, "FadeInLetter");
			events[4] = events[5] = new EventDelegate(change, "FadeSprite");
			events[6] = new EventDelegate(o, "FadeOutLetter");
			events[8] = new EventDelegate(o, "FadeInOutFlushSprite");
			Set(o, "fadeSprite", s.Fade = W<UISprite>("Fade", null));
			Set(o, "opText", s.Text);
			Set(o, "label", s.Label);
			Set(o, "writerEffect", s.Writer);
			Set(o, "opDesk", W<UI2DSprite>("Desk", null));
			Set(o, "opLetter", s.Letter = W<UI2DSprite>("Letter", null, 0f));
			Set(o, "flushSprite", s.Flush = W<UI2DSprite>("Flush", null, 0f));
			Set(o, "futureImage", s.Future = Sprites("future", 3));
			// The advance collider is a UI2DSprite on the advance button's own object.
			Set(o, "adbanceCollider", s.Advance.gameObject.AddComponent<UI2DSprite>());
			Set(o, "eventDelegate", events);
			Set(change, "opening", o);
			Set(change, "pictures", s.Pictures);
		});
		return s;
	}

	public class Select { public SelectManager Manager; public UISprite Fade; public List<UIEventTrigger> Stages = new List<UIEventTrigger>(); public List<UI2DSprite> Hearts = new List<UI2DSprite>(); public List<UISprite> One = new List<UISprite>(), Two = new List<UISprite>(); public Transform View; public Transform[] Pages; public Sprite HeartOn; public Dictionary<string, UIEventTrigger> Buttons = new Dictionary<string, UIEventTrigger>(); }

	// The scroll view's grid holds two pages of ten stage buttons; the fade comes from the scene's UIManager.
	public static Select StageSelect()
	{
		var s = new Select();
		EngineHost.Build(() =>
		{
			Common();
			var ui = Make<UIManager>("UIManager");
			Set(ui, "inActivs", new GameObject[0]);
			// The same fade sprite is given to SelectManager below, so both managers act on one
			// object.
			ui.fadeAnime = s.Fade = W<UISprite>("Fade", null);
			var m = s.Manager = Make<SelectManager>("SelectManager");
			var view = Make<UIScrollView>("ScrollView");
			s.View = view.transform;
			var grid = Make<UICenterOnChild>("Grid", s.View);
			s.Pages = new[] { new GameObject("Page1").transform, new GameObject("Page2").transform };
			s.Pages[1].SetParent(grid.transform, false);
			s.Pages[0].SetParent(grid.transform, false);
			// Page2 sits 640 units to the right of Page1 inside the grid.
			s.Pages[1].localPosition = new Vector3(640f, 0f, 0f);
			var st = new List<UI2DSprite>();
			for (int i = 0; i < 20; i++)
			{
				// i / 10 picks the page: i = 0..9 gives st1..st10 on Page1, and i = 12 gives st13
				// on Page2.
				var b = Button("st" + (i + 1), m, "MoveScene", s.Pages[i / 10]);
				s.Stages.Add(b);
				// The stage sprite list keeps the button order, so stSprite[i] belongs to
				// Stages[i].
				st.Add(b.gameObject.AddComponent<UI2DSprite>());
				s.Hearts.Add(Make<UI2DSprite>("HeartMark" + (i + 1), b.transform));
				s.One.Add(Make<UISprite>("oneNo" + (i + 1), b.transform));
				s.Two.Add(Make<UISprite>("twoNo" + (i + 1), b.transform));
			}
			// Each of these three buttons calls the SelectManager method with its own name.
			foreach (var n in new[] { "RightScroll", "LeftScroll", "GoToHome" }) s.Buttons[n] = Button(n, m, n);
			Set(m, "scrollview", view);
			Set(m, "stSprite", st);
			Set(m, "heartMark", s.Hearts);
			Set(m, "twoNo", s.Two);
			Set(m, "oneNo", s.One);
			Set(m, "heartOnSprite", s.HeartOn = new Sprite { name = "heart_on" });
			Set(m, "数字画像基本名", "stage_no_");
			Set(m, "fadeSprite", s.Fade);
		});
		return s;
	}

	public class End { public Ending Ending; public SlideInAnime Slide; public UI2DSprite Fade, Font, SlideSprite; public UI2DSprite[] Images; public UIPanel Result; public UIEventTrigger Title, Review, Report; }

	// The font's animation ends with an event to the slide-in picture's GoToTitle, which brings the result panel in.
	public static End Ending()
	{
		var s = new End();
		EngineHost.Build(() =>
		{
			Common();
			var e = s.Ending = Make<Ending>("Ending");
			s.Fade = W<UI2DSprite>("Fade", null);
			s.Font = W<UI2DSprite>("Font", null);
			s.Font.gameObject.AddComponent<Animation>();
			// The result panel starts at alpha 0, and its three buttons are made as its children
			// before it is turned off.
			s.Result = W<UIPanel>("Result", null, 0f);
			s.Title = Button("TitleBtn", e, "OnPressTitleBtn", s.Result.transform);
			s.Review = Button("ReviewBtn", e, "OnReview", s.Result.transform);
			s.Report = Button("ReportBtn", e, "OnReport", s.Result.transform);
			s.Result.gameObject.SetActive(false);
			s.Slide = Make<SlideInAnime>("SlideIn");
			s.SlideSprite = s.Slide.gameObject.AddComponent<UI2DSprite>();
			s.Images = new[] { W<UI2DSprite>("Image0", null), W<UI2DSprite>("Image1", null) };
			Set(e, "fadeSprite", s.Fade);
			Set(e, "result", s.Result);
			Set(e, "font", s.Font);
			Set(s.Slide, "ending", e);
			Set(s.Slide, "insertImage", W<UI2DSprite>("Insert", null, 0f));
			// The slide-in gets a new list holding the same two image sprites as Images.
			Set(s.Slide, "image", new List<UI2DSprite>(s.Images));
		});
		return s;
	}

	// BadEnd, TrueEnd or ResultManager on one object with its fade (and TrueEnd's label).
	public static T Screen<T>(out UISprite fade, out UILabel label) where T : MonoBehaviour
	{
		// Locals stand in for the out parameters, which a lambda can't assign; they are copied out
		// after Build.
		T m = null;
		UISprite f = null;
		UILabel l = null;
		EngineHost.Build(() =>
		{
			Common();
			m = Make<T>(typeof(T).Name);
			// ResultManager's field is spelled "fadesprite", the others "fadeSprite". The fade has
			// full alpha and a collider.
			Set(m, m is ResultManager ? "fadesprite" : "fadeSprite", f = W<UISprite>("Fade", null, 1f, true));
			// Only TrueEnd gets a label; for the other screens the label comes back null.
			if (m is TrueEnd) Set(m, "label", l = W<UILabel>("Label", null));
		});
		fade = f;
		label = l;
		return m;
	}
}
