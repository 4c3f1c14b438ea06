/*
 * Makes a clickable button that reports its number to a PatternTenkey and plays a short press
 * effect. On click the number is parsed from the object's name and sent to the parent. The sprite
 * is then either swapped for a pressed image or darkened, and restored after エフェクト効果時間 seconds
 * through Invoke.
 */
using UnityEngine;
using EscapeGameData;

[RequireComponent(typeof(BoxCollider))]
public class PushPatternBtn : MonoBehaviour 
{
	[SerializeField] private PatternTenkey pearent;
	[SerializeField] private string 除去したい文字列;
	[SerializeField] private ReturnType type;
	[SerializeField] private WitchPushEffet witchEffet;
	[SerializeField] private float エフェクト効果時間;
	[SerializeField] private Sprite 元の画像;
	[SerializeField] private Sprite 押した時に表示する画像;

	private SpriteRenderer thisSprite;

	#region Enum 
	private enum ReturnType
	{
		数値_int,
		名前,
	}

	private enum WitchPushEffet
	{
		行わない,
		画像切替,
		明暗,
	}
	#endregion

	#region Property
	#endregion Property

	#region LifeCycle Method 
	private void Start () 
	{
		thisSprite = GetComponent<SpriteRenderer>();
	}

	private void OnMouseDown () 
	{
		SendPattern();
		PushEffet();
	}

	#endregion LifeCycle Method 
	

	#region Normal Method

	private void SendPattern()
	{
		if(type == ReturnType.数値_int)
		{
			SendInt();
		}
		else if(type == ReturnType.名前)
		{
			SendString();
		}
	}

	private void SendInt()
	{
		string name = transform.name;
		// Removing 除去したい文字列 from the object's name must leave a plain integer: for example, "Btn3"
		// with "Btn" removed gives 3. Otherwise int.Parse throws and nothing is sent.
		int number = int.Parse(name.Replace(除去したい文字列, string.Empty));

		pearent.ReceivePattern(number);
	}

	private void SendString()
	{
	}

	private void PushEffet()
	{
		if(witchEffet == WitchPushEffet.行わない) return;

		if(witchEffet == WitchPushEffet.画像切替)
		{
			On_OffSpriteEffect();
		}
		else if(witchEffet == WitchPushEffet.明暗)
		{
			LightDown();
		}
	}

	#region エフェクト
	private void On_OffSpriteEffect()
	{
		ShowPushStateSprite();
	}

	private void ShowPushStateSprite()
	{
		thisSprite.sprite = 押した時に表示する画像;
		// Invoke finds the method by its name, so HidePushStateSprite must keep this exact name
		// for the image to be restored.
		this.Invoke("HidePushStateSprite", エフェクト効果時間);
	}

	private void HidePushStateSprite()
	{
		thisSprite.sprite = 元の画像;
	}

	private void LightDown()
	{
		thisSprite.Gray();
		this.Invoke("LightUp", エフェクト効果時間);
	}

	private void LightUp()
	{
		thisSprite.White();
	}
	#endregion

	#endregion Normal Method
}
