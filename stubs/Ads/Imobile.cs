// Stand-in for the i-mobile ad SDK (banner and full-screen wrappers taking the game's AdSetting): not the real SDK; keeps parameters and shown state, and logs.
using UnityEngine;

public class ImobileAdBanner : MonoBehaviour
{
	public AdSetting.Imobile Setting { get; private set; }
	public AdSetting.Imobile.BannerList Data { get; private set; }
	public bool IsShown { get; private set; }

	public void SetParams(AdSetting.Imobile setting, AdSetting.Imobile.BannerList data)
	{
		Setting = setting; Data = data;
		Debug.Log("[i-mobile] " + name + " SetParams " + data.name);
	}
	public void Show() { IsShown = true; Debug.Log("[i-mobile] " + name + " Show"); }
	public void Hide() { IsShown = false; Debug.Log("[i-mobile] " + name + " Hide"); }
}

public class ImobileAdFullScreen : MonoBehaviour
{
	public enum Type { Interstitial, Wall, TextPopup }
	public Type Kind { get; private set; }
	public AdSetting.Imobile Setting { get; private set; }
	public int ShowCount { get; private set; }

	public void SetParams(Type type, AdSetting.Imobile setting)
	{
		Kind = type; Setting = setting;
		Debug.Log("[i-mobile] " + name + " SetParams " + type);
	}
	// Full-screen ads are closed by the user, so only how often one was shown is kept.
	public void Show() { ShowCount++; Debug.Log("[i-mobile] " + Kind + " Show"); }
}
