/*
 * Checks a row of cycling digit panels against one fixed sequence or against any of several stored
 * sequences, and draws each panel's sprite from its current count. Tenkey's count changes call
 * DisplayChange here, which swaps the touched panel's sprite and then lets the base class decide
 * whether to check right away. The OK button can also call AnswerChecker. The result goes to the
 * GameManager, and a correct answer disables the controls shortly after.
 */
using UnityEngine;
using EscapeGameData;
using System.Collections.Generic;
using System.Linq;
using System;

public class PanelTenkey : Tenkey 
{
	#region UP Inspector
	[SerializeField] private AnswerType answerType;
	private enum AnswerType
	{
		once,
		manyAnswer
	}

	[SerializeField] private List<Sprite> panelSprite = new List<Sprite>();
	[SerializeField] private List<int> answer = new List<int>();
	[SerializeField] private List<Answer> multianswer = new List<Answer>();
	#endregion
	
	protected override void DisplayChange()
	{
		// Count values index panelSprite directly, so the list needs a sprite for every value from
		// 0 up to カウント上限値.
		spriteRendererDisplay[TouchedNo].sprite = panelSprite[count[TouchedNo]];
		base.DisplayChange ();
	}
	
	
	public override void AnswerChecker()
	{
		bool correct = false;
		
		if(answerType == AnswerType.once)
		{
			correct = answer.SequenceEqual(count);
		}
		else if(answerType == AnswerType.manyAnswer)
		{
			correct = SomeAnswerChecker();
		}
		
		if(!Singleton<GameManager>.Instance.IsNull())
		{
			Singleton<GameManager>.Instance.GetAnswerWithTenkey(correct);
		}
		
		if(correct)
		{
			// TenkeyInvail runs 0.12 seconds later through Invoke, after this call has already
			// reported the result.
			Invoke("TenkeyInvail", 0.12f);
		}
	}
	
	private bool SomeAnswerChecker()
	{
		List<bool> answers = new List<bool>();
		
		for(int i = 0; i < multianswer.Count; i++)
		{
			// SequenceEqual needs the same length and order, so a count of {1,2} fails against a
			// stored {1,2,0}.
			bool correct = count.SequenceEqual(multianswer[i].NumberAnsewr);
			
			answers.Add(correct);
		}
		
		return answers.Contains(true);
	}

	[Serializable]
	public class Answer
	{
		#region Inspector UP

		[SerializeField] private string answerName;
		[SerializeField] private List<int> numberAnswer = new List<int>();
		#endregion

		#region Property
		public List<int> NumberAnsewr {

			get { return numberAnswer; }
		}

		#endregion Property
	}
}
