// Stand-in for the GoodAd movie-ad plugin (GoodAdPlugin, calling the receiver back by name): not the real SDK; keeps parameters and shown state, and logs.
using System.Collections;
using UnityEngine;

public class GoodAdPlugin : MonoBehaviour
{
	public static GameObject Receiver { get; private set; }
	public static bool IsPlaying { get; private set; }
	public static int PlayCount { get; private set; }
	// Length of the stand-in's "movie" in game seconds.
	public static float MovieSeconds = 1f;
	static GoodAdPlugin player;

	void Awake() { player = this; IsPlaying = false; }

	public static void Init(GameObject receiver) { Receiver = receiver; PlayCount = 0; Debug.Log("[GoodAd] Init " + receiver.name); }

	// Plays on the plugin's object; with no plugin object there is no ad, and the receiver hears ReturnNoAd.
	public static void GoodAdShow()
	{
		if (Receiver == null) { Debug.LogWarning("[GoodAd] Show before Init"); return; }
		if (player == null) { Debug.Log("[GoodAd] no ad"); Receiver.SendMessage("ReturnNoAd"); return; }
		player.StartCoroutine(player.Play());
	}
	IEnumerator Play()
	{
		IsPlaying = true; PlayCount++;
		Debug.Log("[GoodAd] movie start");
		Receiver.SendMessage("PlayGoodAdMovie");
		yield return new WaitForSeconds(MovieSeconds);
		IsPlaying = false;
		Debug.Log("[GoodAd] movie end");
		if (Receiver != null) Receiver.SendMessage("EndedGoodAdMovie");
	}
}
