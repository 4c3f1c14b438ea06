/*
 * Collects pressed button numbers in order and, once 答え合わせするカウント presses are stored, compares them
 * with answer. A match disables the buttons' colliders, and a miss clears the input so the player
 * starts over. Either result is sent to the game manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using EscapeGameData;

public class PatternTenkey : MonoBehaviour 
{
	protected int inputCount;

	[SerializeField] private int 答え合わせするカウント;
	[SerializeField] private List<SpriteRenderer> btn = new List<SpriteRenderer>();
	[SerializeField] private List<int> answer = new List<int>();
	
	private List<int> playerAnswer = new List<int>();

	#region Method
	public void ReceivePattern(int _no)
	{
		playerAnswer.Add(_no);
		inputCount++;

		if(答え合わせするカウント == inputCount)
		{
			AnswerChenker();
		}
	}

	private void AnswerChenker()
	{
		bool correct = answer.SequenceEqual(playerAnswer);

		if(correct)
		{
			InvailBtn();
		}
		else
		{
			ClearAnswer();
		}

		Singleton<EscapeGame>.Instance.GameManager.GetAnswerWithTenkey(correct);
	}

	private void ClearAnswer()
	{
		playerAnswer.Clear();
		inputCount = 0;
	}

	private void InvailBtn()
	{
		btn.InVailBtnCollider();
	}
	#endregion Method
}
