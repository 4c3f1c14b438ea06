/*
 * Base of the game's one-per-scene managers. Instance finds the live component of T (subclasses
 * included, so Singleton<GameManager> gives the scene's StageN), null when there is none. It needs
 * no Awake of its own, and a destroyed cached copy is looked up again.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null) instance = (T)FindObjectOfType(typeof(T));
			return instance;
		}
	}
}
