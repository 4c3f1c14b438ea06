// The Title scene as its scene file holds it: the game's managers, ads, audio and the title screen's widgets, wired before Awake.
using UnityEngine;
using static SceneFile;
using EscapeGameData;

public static class TitleScene
{
	public class Parts
	{
		public TitleManager Manager;
		public ActPackage Promo;
		public UISprite Fade;
		public UI2DSprite Picture, Logo;
		public Sprite[] Pictures, Logos;
		public UIEventTrigger StartBtn, SelectBtn, EndingBtn, CloseBtn;
	}

	// Builds the objects inside EngineHost.Build (call it after EngineHost.Reset("Title") or as the SceneBuilder's Title).
	public static Parts Build()
	{
		var s = new Parts();
		EngineHost.Build(() =>
		{
			new GameObject("EscapeGame").AddComponent<EscapeGame>();
			var ad = new GameObject("AdManager").AddComponent<AdManager>();
			Set(ad, "setting", Resources.Load<AdSetting>("Data/AdSetting"));
			var cam = Make<Camera>("AdCamera", ad.transform);
			cam.gameObject.AddComponent<tk2dCamera>();
			new GameObject("AudioController").AddComponent<AudioController>();

			s.Manager = new GameObject("TitleManager").AddComponent<TitleManager>();
			Transform ui = s.Manager.transform;
			s.Picture = Make<UI2DSprite>("TitlePicture", ui);
			s.Logo = Make<UI2DSprite>("TitleLogo", ui);
			s.Pictures = Sprites("title", 4);
			s.Logos = Sprites("logo", 2);
			s.Logo.sprite2D = s.Logos[0];
			s.StartBtn = Button("StartBtn", s.Manager, "OnPressStartBtn", ui);
			s.SelectBtn = Button("SelectBtn", s.Manager, "OnpressSelectBtn", ui);
			s.EndingBtn = Button("EndingBtn", s.Manager, "OnPressEndingBtn", ui);
			s.Promo = Make<ActPackage>("ActPackage", ui);
			s.CloseBtn = Button("CloseBtn", s.Manager, "OnActPackageClose", s.Promo.transform);
			s.Promo.gameObject.SetActive(false);
			s.Fade = Make<UISprite>("Fade", ui);
			s.Fade.gameObject.AddComponent<BoxCollider>();
			s.Fade.color = Color.black;

			Set(s.Manager, "actPackage", s.Promo);
			Set(s.Manager, "fadesprite", s.Fade);
			Set(s.Manager, "moreAppBtn", Make<UI2DSprite>("MoreAppBtn", ui));
			Set(s.Manager, "picture", s.Pictures);
			Set(s.Manager, "titleSprite", s.Picture);
			Set(s.Manager, "logoSprite", s.Logos);
			Set(s.Manager, "titleLogo", s.Logo);
		});
		return s;
	}

	static Sprite[] Sprites(string name, int n)
	{
		var list = new Sprite[n];
		for (int i = 0; i < n; i++) list[i] = new Sprite { name = name + i };
		return list;
	}
}
