/*
 * Banner or rectangle ad shown in a WebViewObject: loads the entry's URL at the entry's margins,
 * hidden until Show.
 */
using UnityEngine;

public class AdWebViewBanner : MonoBehaviour
{
	WebViewObject webViewObject;

	public void BannerInit(AdSetting.WebView.BannerList data)
	{
		Load(data.url, data.margin);
	}

	// 余白はAdManagerがgravityから計算済み
	public void RectangleInit(AdSetting.WebView.BannerList data)
	{
		Load(data.url, data.margin);
	}

	void Load(string url, AdSetting.WebView.Margin margin)
	{
		webViewObject = gameObject.AddComponent<WebViewObject>();
		webViewObject.Init((msg) => { Debug.Log(string.Format("CallFromJS[{0}]", msg)); });
		webViewObject.LoadURLWithData(url);
		webViewObject.SetMargins(margin.left, margin.top, margin.right, margin.bottom);
		webViewObject.SetVisibility(false);
	}

	public void Show()
	{
		webViewObject.SetVisibility(true);
	}

	public void Hide()
	{
		webViewObject.SetVisibility(false);
	}
}
