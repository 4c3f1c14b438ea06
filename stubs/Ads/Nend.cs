// Stand-in for the nend ad SDK (NendUnityPlugin: banner, icon, interstitial and their parameters): not the real SDK; keeps parameters and shown state, and logs.
using System;
using UnityEngine;
using NendUnityPlugin.Common;

namespace NendUnityPlugin.Common
{
	// Bit values; MyExtention.GetBitGravity ORs the array. CUSTOM (64) = the game places the ad from its marker sprites.
	public enum Gravity { LEFT = 1, RIGHT = 2, CENTER_HORIZONTAL = 4, TOP = 8, BOTTOM = 16, CENTER_VERTICAL = 32, CUSTOM = 64 }

	[Serializable]
	public class NendMargin { public float left, top, right, bottom; }

	[Serializable]
	public class NendBannerParam
	{
		public enum BannerSize { SIZE_320x50, SIZE_300x250 }
		public Gravity[] gravity = new Gravity[0];
		public bool adjustSize;
		public BannerSize size;
		public NendMargin margin = new NendMargin();
	}

	[Serializable]
	public class NendIconParam
	{
		[Serializable]
		public class Icon { public NendMargin margin = new NendMargin(); public int size; }
		public Icon[] icon = new Icon[0];
	}

	public class NendAdErrorEventArgs : EventArgs { public string Message { get; set; } }
	public enum NendAdInterstitialStatusCode { SUCCESS, INVALID_RESPONSE_TYPE, FAILED_AD_REQUEST, FAILED_AD_DOWNLOAD }
	public enum NendAdInterstitialClickType { DOWNLOAD, CLOSE }
	public enum NendAdInterstitialShowResult { SHOWN, NOT_LOADED }
}

namespace NendUnityPlugin.AD
{
	public class NendAdInterstitialLoadEventArgs : EventArgs { public NendAdInterstitialStatusCode StatusCode { get; set; } }
	public class NendAdInterstitialClickEventArgs : EventArgs { public NendAdInterstitialClickType ClickType { get; set; } }
	public class NendAdInterstitialShowEventArgs : EventArgs { public NendAdInterstitialShowResult ShowResult { get; set; } }

	public class NendAdBanner : MonoBehaviour
	{
		public event EventHandler AdLoaded, AdReceived, AdClicked, AdBacked;
		public event EventHandler<NendAdErrorEventArgs> AdFailedToReceive;
		public NendBannerParam Param { get; private set; }
		public bool IsShown { get; private set; }

		public void SetParams(NendBannerParam param)
		{
			Param = param;
			Debug.Log("[nend] " + name + " SetParams margin " + param.margin.left + "," + param.margin.top + "," + param.margin.right + "," + param.margin.bottom);
		}
		// Nothing to fetch here: the "load" ends on the first frame, once the game has attached its handlers.
		void Start()
		{
			if (Param == null) AdFailedToReceive?.Invoke(this, new NendAdErrorEventArgs { Message = "no parameters" });
			else AdLoaded?.Invoke(this, EventArgs.Empty);
		}
		public void Show() { IsShown = true; Debug.Log("[nend] " + name + " Show"); }
		public void Hide() { IsShown = false; Debug.Log("[nend] " + name + " Hide"); }
	}

	public class NendAdIcon : MonoBehaviour
	{
		public NendIconParam Param { get; private set; }
		public bool IsShown { get; private set; }

		public void SetParams(NendIconParam param) { Param = param; Debug.Log("[nend] " + name + " SetParams icons " + param.icon.Length); }
		public void Show() { IsShown = true; Debug.Log("[nend] " + name + " Show"); }
		public void Hide() { IsShown = false; Debug.Log("[nend] " + name + " Hide"); }
	}

	public class NendAdInterstitial : MonoBehaviour
	{
		static NendAdInterstitial instance;
		// The SDK's own object: made on first use and kept across scenes, so no scene has to hold one.
		public static NendAdInterstitial Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("NendAdInterstitial");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<NendAdInterstitial>();
				}
				return instance;
			}
		}
		public event EventHandler<NendAdInterstitialLoadEventArgs> AdLoaded;
		public event EventHandler<NendAdInterstitialShowEventArgs> AdShown;
		public event EventHandler<NendAdInterstitialClickEventArgs> AdClicked;
		public string ApiKey { get; private set; }
		public string SpotId { get; private set; }
		public bool IsLoaded { get; private set; }
		public int ShowCount { get; private set; }
		bool loading;

		public void Load(string apiKey, string spotId)
		{
			ApiKey = apiKey; SpotId = spotId; IsLoaded = false; loading = true;
			Debug.Log("[nend] Interstitial Load " + apiKey + "/" + spotId);
		}
		// The load ends on the next frame (handlers are attached after Load); it fails without ids.
		void Update()
		{
			if (!loading) return;
			loading = false;
			IsLoaded = !string.IsNullOrEmpty(ApiKey) && !string.IsNullOrEmpty(SpotId);
			AdLoaded?.Invoke(this, new NendAdInterstitialLoadEventArgs { StatusCode = IsLoaded ? NendAdInterstitialStatusCode.SUCCESS : NendAdInterstitialStatusCode.FAILED_AD_REQUEST });
		}
		public void Show(string spotId)
		{
			bool shown = IsLoaded && spotId == SpotId;
			if (shown) ShowCount++;
			Debug.Log("[nend] Interstitial Show " + spotId + (shown ? "" : " (not loaded)"));
			AdShown?.Invoke(this, new NendAdInterstitialShowEventArgs { ShowResult = shown ? NendAdInterstitialShowResult.SHOWN : NendAdInterstitialShowResult.NOT_LOADED });
		}
	}
}
