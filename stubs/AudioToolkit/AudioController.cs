// Stand-in for the audio toolkit (AudioController, SingletonMonoBehaviour): not the real library; keeps state so the game's code runs.
using System.Collections.Generic;
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	static T instance;

	// The live component of T, null when there is none.
	public static T Instance
	{
		get
		{
			if (instance == null) instance = (T)FindObjectOfType(typeof(T));
			return instance;
		}
	}
}

// Nothing is heard: it keeps what plays, the category volumes (1 until set) and the pause state, and logs.
// The state is static, as the calls are, so it holds with or without a scene object.
public class AudioController : SingletonMonoBehaviour<AudioController>
{
	static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
	public static List<string> PlayedSounds { get; } = new List<string>();
	public static string CurrentMusic { get; private set; }
	public static bool IsPaused { get; private set; }

	public static void Play(string audioID)
	{
		PlayedSounds.Add(audioID);
		Debug.Log("AudioController: play " + audioID);
	}

	public static void PlayMusic(string audioID)
	{
		CurrentMusic = audioID;
		Debug.Log("AudioController: music " + audioID);
	}

	public static void StopMusic()
	{
		if (CurrentMusic != null) Debug.Log("AudioController: music stopped " + CurrentMusic);
		CurrentMusic = null;
	}

	public static float GetCategoryVolume(string name)
	{
		float v;
		return volumes.TryGetValue(name, out v) ? v : 1f;
	}

	public static void SetCategoryVolume(string name, float volume) { volumes[name] = volume; }

	public static void PauseAll(float fadeOut)
	{
		IsPaused = true;
		Debug.Log("AudioController: paused");
	}

	public static void UnpauseAll(float fadeIn)
	{
		IsPaused = false;
		Debug.Log("AudioController: unpaused");
	}
}
