// Stand-in for the web view plugin (WebViewObject): not the real library; keeps state so the game's code runs.
using UnityEngine;

// No page is drawn: it keeps the URL, the margins and whether it is shown, and logs.
public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string msg);
	Callback callback;

	public string Url { get; private set; }
	public int MarginLeft { get; private set; }
	public int MarginTop { get; private set; }
	public int MarginRight { get; private set; }
	public int MarginBottom { get; private set; }
	public bool Visibility { get; private set; }

	public void Init(Callback cb) { callback = cb; }

	public void LoadURLWithData(string url)
	{
		Url = url;
		Debug.Log("WebViewObject: load " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		MarginLeft = left; MarginTop = top; MarginRight = right; MarginBottom = bottom;
	}

	public void SetVisibility(bool v)
	{
		Visibility = v;
		Debug.Log("WebViewObject: " + (v ? "shown " : "hidden ") + Url);
	}

	// Stand-in's own: a message from the page, handed to Init's callback.
	public void CallFromJS(string msg) { if (callback != null) callback(msg); }
}
