// Ads: AdManager picks each format's network from the PlayerPrefs modes and shows/hides what it built.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NendUnityPlugin.AD;
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
	// The scene's ad manager with its 2D camera and the marker sprites that place the rectangle and the icons.
	static AdManager Build(params string[] prefs)
	{
		// Arguments come as key and value pairs: Build("bannermode", "nend") stores "nend" under
		// "bannermode". An odd count reads past the end of the array.
		for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetString(prefs[i], prefs[i + 1]);
		// IsExclusion is read and set through the class rather than an instance, so it is set back
		// to false here before each manager is built.
		AdManager.IsExclusion = false;
		AdManager am = null;
		EngineHost.Build(() =>
		{
			am = Make<AdManager>("AdManager");
			Set(am, "setting", Resources.Load<AdSetting>("Data/AdSetting"));
			Make<tk2dCamera>("AdCamera", am.transform).gameObject.AddComponent<Camera>();
			// The rectangle marker gets two bases, each scaled 2: Base0 at the origin and Base1 at
			// (3, 3, 0).
			Marker("レクタングル", am.transform, 2f, Vector3.zero, new Vector3(3f, 3f, 0f));
			// Enumerable.Range(-2, 5) gives x from -2 to 2, so the icon marker gets five bases in
			// a row at y = -3, each scaled 0.5.
			Marker("アイコン", am.transform, 0.5f, Enumerable.Range(-2, 5).Select(x => new Vector3(x, -3f, 0f)).ToArray());
		});
		EngineHost.RunFrames(1);
		return am;
	}

	static void Marker(string tag, Transform parent, float scale, params Vector3[] at)
	{
		// basetag is the tag the tests later pass to RectangleShow, IconShow and IconHide.
		var m = Make<AdSpriteBase>("Marker" + tag, parent);
		m.basetag = tag;
		for (int i = 0; i < at.Length; i++)
		{
			var r = Make<SpriteRenderer>("Base" + i, m.transform);
			r.transform.localPosition = at[i];
			r.transform.localScale = Vector3.one * scale;
		}
	}

	// Shown or hidden, as the ad's SDK holds it (null: no such ad was built).
	static bool? Shown(string name)
	{
		GameObject go = EngineHost.FindAny(name);
		if (go == null) return null;
		// Each SDK component is checked in turn, and an object that has none of them is read as a
		// web view.
		if (go.GetComponent<NendAdBanner>() != null) return go.GetComponent<NendAdBanner>().IsShown;
		if (go.GetComponent<NendAdIcon>() != null) return go.GetComponent<NendAdIcon>().IsShown;
		if (go.GetComponent<ImobileAdBanner>() != null) return go.GetComponent<ImobileAdBanner>().IsShown;
		return go.GetComponent<WebViewObject>().Visibility;
	}

	// Shown as given at first, the other way after first, back after second.
	static void Toggles(string name, bool shown, System.Action first, System.Action second)
	{
		Assert.Equal(shown, Shown(name));
		first();
		Assert.Equal(!shown, Shown(name));
		second();
		Assert.Equal(shown, Shown(name));
	}

	/// <summary>
	/// Reads prefix00, prefix01 and prefix02 as one digit each, with "1" for shown. An ad that was
	/// not built counts as "0", so "010" means only the 01 ad is shown.
	/// </summary>
	static string States(string prefix) { return string.Concat(Enumerable.Range(0, 3).Select(i => Shown(prefix + i.ToString("d2")) == true ? "1" : "0")); }

	/// <summary>
	/// Invariant culture keeps the decimal point a dot, so 115.875 prints the same under any
	/// locale.
	/// </summary>
	static string J(params object[] v) { return string.Join(",", v.Select(x => System.Convert.ToString(x, CultureInfo.InvariantCulture))); }

	// Where the ad sits: nend margins (dp; icons also their sizes) or the web view's margins (px) and page.
	static string Place(string name)
	{
		GameObject go = EngineHost.FindAny(name);
		var b = go.GetComponent<NendAdBanner>();
		if (b != null) return J(b.Param.margin.left, b.Param.margin.top, b.Param.margin.right, b.Param.margin.bottom);
		var ic = go.GetComponent<NendAdIcon>();
		// For icons the margin comes from the first icon only, and the sizes of all icons follow
		// the slash, as in "/32,31,32,32".
		if (ic != null) { var m = ic.Param.icon[0].margin; return J(m.left, m.top, m.right, m.bottom) + "/" + J(ic.Param.icon.Select(i => (object)i.size).ToArray()); }
		var w = go.GetComponent<WebViewObject>();
		// The i-mobile rectangle has neither a nend component nor a web view, which is why its
		// expected place is an empty string.
		return w == null ? "" : J(w.MarginLeft, w.MarginTop, w.MarginRight, w.MarginBottom) + " " + w.Url;
	}

	/// <summary>
	/// Counts by substring, so "AdBanner" matches NendAdBanner00 through NendAdBanner02 alike.
	/// </summary>
	static int Count(string part) { return EngineHost.Objects.Count(g => g.name.Contains(part)); }

	[Theory]
	[InlineData("nend", "NendAdBanner")]
	[InlineData("webview", "WebViewAdBanner")]
	[InlineData("imobile", "ImobileAdBanner")]
	public void Banner_ShowsAndHidesByTagAndAll(string mode, string prefix)
	{
		AdManager am = Build("bannermode", mode);
		Assert.Equal(3, Count("AdBanner"));
		Assert.Equal("000", States(prefix));
		// The states that follow show that 上段バナー is the 01 banner and 下段バナー the 00 banner. An
		// unknown name changes nothing.
		am.BannerShow("上段バナー");
		am.BannerShow("無い名前");
		Assert.Equal("010", States(prefix));
		am.BannerShow();
		Assert.Equal("111", States(prefix));
		am.BannerHide("下段バナー");
		Assert.Equal("011", States(prefix));
		// An empty tag hides every banner, just as the BannerShow call with no argument shows
		// every one.
		am.BannerHide("");
		Assert.Equal("000", States(prefix));
		AssertNoErrors();
	}

	[Theory]
	[InlineData("nend", "NendAdRectangle00", "115.875,255.9375,116.4375,255.375")]
	[InlineData("webview", "WebViewAdRectangle00", "54,345,53,346 http://127.0.0.1:8080/ad/rectangle.html")]
	[InlineData("imobile", "ImobileAdRectangle00", "")]
	public void Rectangle_PlacedShownAndHidden(string mode, string name, string place)
	{
		AdManager am = Build("rectanglemode", mode);
		Assert.Equal(1, Count("AdRectangle"));
		Assert.Equal(place, Place(name));
		// The rectangle starts hidden. RectangleShow with the marker's tag shows it, and
		// RectangleHide with an empty tag hides it again.
		Toggles(name, false, () => am.RectangleShow("レクタングル"), () => am.RectangleHide(""));
		AssertNoErrors();
	}

	[Theory]
	[InlineData("nend", "NendAdIcon00", "36,495.5625,68.0625,111.375/32,31,32,32")]
	[InlineData("webview", "WebViewAdIcon00", "65,880,518,199 http://127.0.0.1:8080/ad/icon.html")]
	[InlineData("", "WebViewAdIcon00", "65,880,518,199 http://127.0.0.1:8080/ad/icon.html")]
	[InlineData("imobile", null, null)]
	public void Icons_PlacedFromMarkerShownAndHidden(string mode, string name, string place)
	{
		// The "" row expects the same result as "webview", so an empty icon mode builds web view
		// icons. The imobile row expects no icon object at all.
		AdManager am = Build("iconadmode", mode);
		am.IconShow();
		Assert.Equal(name == null ? 0 : 1, Count("AdIcon"));
		if (name == null) { AssertNoErrors(); return; }
		Assert.Equal(place, Place(name));
		// Icons are already shown after IconShow, so this toggle starts from shown, then hides and
		// shows again by the marker's tag.
		Toggles(name, true, () => am.IconHide("アイコン"), () => am.IconShow("アイコン"));
		AssertNoErrors();
	}

	// Shown so far: nend interstitial, i-mobile interstitial, i-mobile text popup, GoodAd movie.
	static int[] Shows()
	{
		// A missing object counts as 0 shows instead of failing.
		int Full(string n) { var go = EngineHost.FindAny(n); return go == null ? 0 : go.GetComponent<ImobileAdFullScreen>().ShowCount; }
		var nend = EngineHost.FindAny("NendAdInterstitial");
		return new[] { nend == null ? 0 : nend.GetComponent<NendAdInterstitial>().ShowCount, Full("ImobileInterstitial"), Full("ImobileTextPopup"), GoodAdPlugin.PlayCount };
	}

	static void ShowRound(AdManager am)
	{
		am.InterstitialShow();
		am.GoodAdShow();
		// Waiting the movie's length plus 0.1 s lets the GoodAd movie finish before the next round
		// starts.
		EngineHost.RunSeconds(GoodAdPlugin.MovieSeconds + 0.1f);
	}

	[Theory]
	[InlineData("nend", 1, 0, 0, 0)]
	[InlineData("imobile", 0, 1, 0, 0)]
	[InlineData("imobiletext", 0, 0, 1, 0)]
	[InlineData("goodad", 0, 0, 0, 1)]
	[InlineData("nend,imobile,goodad", 1, 1, 0, 1)]
	[InlineData("imobile,imobiletext", 0, 0, 0, 0)]
	public void Interstitial_ShownByFlags_SkippedOnceAfterMoreApps(string mode, int nend, int imobile, int text, int goodad)
	{
		AdManager am = Build("interstitialmode", mode);
		int[] start = Shows(), e = { nend, imobile, text, goodad };
		// This is the index of the first network in e that shows at all, or -1 when none does.
		int first = System.Array.FindIndex(e, n => n > 0);
		// Shows are measured from start because GoodAdPlugin.PlayCount is static and is not reset
		// by Build.
		int[] Delta() { return Shows().Zip(start, (a, b) => a - b).ToArray(); }
		ShowRound(am);
		Assert.Equal(e, Delta());
		am.MoreAppShow();
		ShowRound(am);
		// After MoreAppShow, the second round skips the first network of the list once. For
		// "nend,imobile,goodad", e is {1,1,0,1}, first is 0, and the expected totals are
		// {1,2,0,2}.
		Assert.Equal(e.Select((n, i) => 2 * n - (i == first ? 1 : 0)), Delta());
		// The exclusion flag is still set after that round only when no network had a show to
		// skip, as with "imobile,imobiletext".
		Assert.Equal(first < 0, AdManager.IsExclusion);
		ShowRound(am);
		// The third round skips nothing, so for the same mode the totals become {2,3,0,3}.
		Assert.Equal(e.Select((n, i) => 3 * n - (i == first ? 1 : 0)), Delta());
		AssertNoErrors();
	}

	[Fact]
	public void GoodAdMovie_PausesSoundUntilItEnds_AndCallsBack()
	{
		var heard = new List<string>();
		AdManager am = Build("interstitialmode", "goodad");
		EngineHost.Build(() => Make<AudioController>("AudioController"));
		am.goodAdCallBack = new AdManager.GoodAdCallBack { playmovie = () => heard.Add("play"), endedmovie = () => heard.Add("ended"), failedad = () => heard.Add("noad") };
		am.GoodAdShow();
		// Sound pauses as soon as the movie starts and resumes once the movie has run its length.
		Assert.True(AudioController.IsPaused);
		Assert.Equal(new[] { "play" }, heard);
		EngineHost.RunSeconds(GoodAdPlugin.MovieSeconds + 0.1f);
		Assert.False(AudioController.IsPaused);
		Assert.Equal(new[] { "play", "ended" }, heard);
		// With the GoodAd object destroyed, the next GoodAdShow reaches only failedad and plays
		// nothing, so the play count stays at 1.
		Object.Destroy(EngineHost.FindAny("GoodAd"));
		EngineHost.RunFrames(1);
		am.GoodAdShow();
		Assert.Equal(new[] { "play", "ended", "noad" }, heard);
		Assert.Equal(1, GoodAdPlugin.PlayCount);
		AssertNoErrors();
	}

	[Theory]
	[InlineData("app")]
	[InlineData("imobile")]
	public void Wall_ShownByWallMode(string mode)
	{
		AdManager am = Build("wallmode", mode);
		// ShowCount is static, so the test compares against its value from before MoreAppShow.
		int appp = ApppUtility.ShowCount;
		am.MoreAppShow();
		// ImobileWal is the name as it stands. For "app", no such wall is expected to show.
		GameObject wall = EngineHost.FindAny("ImobileWal");
		Assert.Equal(mode == "app" ? appp + 1 : appp, ApppUtility.ShowCount);
		Assert.Equal(mode == "imobile", wall != null && wall.GetComponent<ImobileAdFullScreen>().ShowCount == 1);
		AssertNoErrors();
	}

	[Fact]
	public void AdsOff_BuildsOnlyNendBanners()
	{
		// adoff is set together with modes that would otherwise build rectangle, interstitial,
		// icon and wall ads.
		AdManager am = Build("adenable", "adoff", "rectanglemode", "imobile", "interstitialmode", "nend,imobile,goodad", "iconadmode", "nend", "wallmode", "imobile");
		Assert.False(AdManager.IsAd);
		// Only the three nend banners are added beside the camera and the markers, in this order.
		Assert.Equal(new[] { "AdCamera", "Markerレクタングル", "Markerアイコン", "NendAdBanner00", "NendAdBanner01", "NendAdBanner02" },
			am.transform.Cast<Transform>().Select(t => t.name));
		Assert.Null(EngineHost.FindAny("NendAdInterstitial"));
		int[] start = Shows();
		am.RectangleShow("レクタングル");
		am.IconShow();
		am.MoreAppShow();
		ShowRound(am);
		// None of the show calls above adds a show while ads are off.
		Assert.Equal(start, Shows());
		am.BannerShow("下段バナー");
		// Banners still work with ads off: 下段バナー is the 00 banner, hence "100".
		Assert.Equal("100", States("NendAdBanner"));
		AssertNoErrors();
	}
}
