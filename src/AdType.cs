/*
 * The ad networks AdManager can pick per format, from the PlayerPrefs mode strings.
 */
using System;

public static class AdType
{
	public enum AdBannerType { Nend, WebView, Imobile }
	public enum AdRectangleType { Nend, WebView, Imobile }

	// 複数指定できるのでビットで持つ
	[Flags]
	public enum AdInterstitialType
	{
		None = 0,
		Nend = 1 << 0,
		GoodAd = 1 << 1,
		Imobile = 1 << 2,
		ImobileText = 1 << 3,
	}

	public enum AdIconType { Nend, WebView, Imobile }
	public enum AdWallType { App, Imobile }
	// MovieTypeは代入されないので既定値(0)のImobileになる
	public enum AdMovieType { Imobile }
}
