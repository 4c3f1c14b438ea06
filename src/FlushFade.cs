/*
 * Passes the sprite array to MyEffect.AlphaFade with 3f and 0f; its callback deactivates each
 * sprite still active.
 */
using UnityEngine;

public class FlushFade : MonoBehaviour 
{
	[SerializeField]
	private SpriteRenderer[] badSprite;


	public void FadeSprite()
	{
		var wait = MyEffect.AlphaFade (
			           badSprite, 
			           3f, 
			           0f, 
			           () => 
			           {
				for (int i = 0; i < badSprite.Length; i++)
					if (badSprite[i].ActiveSelf ()) 
						badSprite[i].SetActive (false);
			}); 

		// Runs as this component's coroutine, so it stops if this GameObject is disabled or
		// destroyed.
		StartCoroutine (wait); 

	}
}
