/*
 * Ad settings asset: each network's entries, keyed by the names AdManager shows and hides
 * (下段バナー, 上段バナー, 下段Up中バナー, レクタングル). AdManager holds it as a serialized field.
 */
using System.Collections.Generic;
using UnityEngine;
using NendUnityPlugin.Common;

public class AdSetting : ScriptableObject
{
	public Nend NendParams = new Nend();
	public Imobile ImobileParams = new Imobile();
	public WebView WebViewParams = new WebView();
	public ApppInfo Appp = new ApppInfo();

	[System.Serializable]
	public class Nend
	{
		public enum IntertialMode { TEST, RELEASE }

		public List<BannerList> BannersList = new List<BannerList>();
		public List<BannerList> RectangleList = new List<BannerList>();
		public List<IconList> IconsList = new List<IconList>();
		public NendInterParam Interstitial = new NendInterParam();

		[System.Serializable]
		public class BannerList
		{
			public string name;
			public NendBannerParam パラメータ = new NendBannerParam();
		}

		[System.Serializable]
		public class IconList
		{
			public string name;
			public NendIconParam パラメータ = new NendIconParam();
		}
	}

	[System.Serializable]
	public class Imobile
	{
		public List<BannerList> BannersList = new List<BannerList>();
		public List<BannerList> RectangleList = new List<BannerList>();

		[System.Serializable]
		public class BannerList
		{
			public string name;
		}
	}

	[System.Serializable]
	public class WebView
	{
		// CUSTOM:目印スプライトから位置を取る　CENTER:画面中央　NONE:設定の余白のまま（レクタングルは0）
		public enum Gravity { NONE, CENTER, CUSTOM }

		public List<BannerList> BannersList = new List<BannerList>();
		public List<BannerList> RectangleList = new List<BannerList>();
		public List<Icon> IconList = new List<Icon>();

		[System.Serializable]
		public class BannerList
		{
			public string name;
			public string url;
			public Gravity gravity;
			public Margin margin = new Margin();
		}

		[System.Serializable]
		public class Icon
		{
			public string name;
			public string url;
			public Margin margin = new Margin();
		}

		// WebViewObject.SetMarginsに渡すピクセル値
		[System.Serializable]
		public class Margin
		{
			public int left, top, right, bottom;

			public void SetMargin(int _left, int _top, int _right, int _bottom)
			{
				left = _left;
				top = _top;
				right = _right;
				bottom = _bottom;
			}
		}
	}

	// ウォール広告（Appp）の設定。中身はApppUtilityに渡すだけ
	[System.Serializable]
	public class ApppInfo
	{
	}
}
