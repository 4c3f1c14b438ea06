/*
 * Icon ad shown in a WebViewObject: loads the entry's URL at the entry's margins, hidden until
 * Show.
 */
using UnityEngine;

public class AdWebViewIcon : MonoBehaviour
{
	WebViewObject webViewObject;

	public void Init(AdSetting.WebView.Icon data)
	{
		webViewObject = gameObject.AddComponent<WebViewObject>();
		webViewObject.Init((msg) => { Debug.Log(string.Format("CallFromJS[{0}]", msg)); });
		webViewObject.LoadURLWithData(data.url);
		webViewObject.SetMargins(data.margin.left, data.margin.top, data.margin.right, data.margin.bottom);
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
