/*
 * Runs its Tenkey's answer check on click and briefly grays the button, turning it white again 0.1
 * seconds later through Invoke. The SpriteRenderer is fetched in Start, so it must sit on the same
 * object.
 */
using UnityEngine;
using EscapeGameData;

public class TenkeyOkBtn : MonoBehaviour 
{
	[SerializeField] private Tenkey pearent;
	
	private SpriteRenderer thisBtn;

	#region LifeCycle Method 
	private void Start () 
	{
		thisBtn = GetComponent<SpriteRenderer>();
	}
	
	
	private void OnMouseDown () 
	{	
		pearent.AnswerChecker();
		BtnLightDown();
	}
	#endregion LifeCycle Method 
	
	#region Event Method 
	private void BtnLightDown()
	{
		thisBtn.Gray();
		this.Invoke("BtnLightUp", 0.1f);
	}
	
	private void BtnLightUp()
	{
		thisBtn.White();
	}
	#endregion Event Method 
}
