// Stand-in for the Appp app-wall SDK (ApppUtility wrapper taking the game's AdSetting.ApppInfo): not the real SDK; keeps parameters and shown state, and logs.
using UnityEngine;

public static class ApppUtility
{
	public static AdSetting.ApppInfo Info { get; private set; }
	public static int ShowCount { get; private set; }

	public static void WallInit(AdSetting.ApppInfo info) { Info = info; ShowCount = 0; Debug.Log("[Appp] WallInit"); }
	public static void WallShow()
	{
		if (Info == null) { Debug.LogWarning("[Appp] WallShow before WallInit"); return; }
		ShowCount++;
		Debug.Log("[Appp] WallShow");
	}
}
