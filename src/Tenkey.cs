/*
 * Holds one counter per digit column and turns button names into count changes. A TenkeyBtn sets
 * BtnName, and the setter parses the column index from the name, moves that column's count up or
 * down, and calls DisplayChange. DisplayChange runs AnswerChecker at once in automatic mode.
 * Subclasses override DisplayChange and AnswerChecker, and TenkeyInvail disables every column's
 * buttons and, in OK-button mode, the OK button.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tenkey : MonoBehaviour 
{
	#region UP Inspector
	[SerializeField] protected AnswerCheckType 答え合わせのタイプ;
	protected enum AnswerCheckType
	{
		自動で答え合わせ, OKボタンを押して答え合わせ
	}

	[SerializeField]
	protected string ボタンの名前;
	[SerializeField] protected int カウント上限値;
	

	[SerializeField] protected List<TenkeyBtn> upCountBtn = new List<TenkeyBtn>();
	[SerializeField] protected List<TenkeyBtn> downCountBtn = new List<TenkeyBtn>();
	[SerializeField] protected List<tk2dSprite> tenkeyDisplay = new List<tk2dSprite>();
	[SerializeField] protected List<SpriteRenderer> spriteRendererDisplay = new List<SpriteRenderer>();
	[SerializeField] protected SpriteRenderer okBtn;
	#endregion

	protected string btnName;
	protected int touchedNo;
	protected List<int> count = new List<int>();

	#region Property
	public string BtnName
	{
		get
		{
			return btnName;
		}
		set
		{
			btnName = value;
			OperateTenkeyBtn();
		}
	}

	protected int TouchedNo
	{
		get
		{
			return touchedNo;
		}
		set
		{
			touchedNo = value;
		}
	}
	
	#endregion

	#region Method LifeCycle

	private void Start ()
	{
		CounterInit();
	}
	
	#endregion

	#region  Method  
	#region 初期化
	/// <summary>
	/// Count gets one entry per up button, so upCountBtn's length sets the number of columns.
	/// TenkeyInvail also indexes downCountBtn over that same range, so that list must be at least
	/// as long.
	/// </summary>
	private void CounterInit()
	{
		for(int i = 0; i < upCountBtn.Count; i++)
		{
			count.Add(0);
		}
	}
	#endregion

	#region テンキーの操作
	protected virtual void OperateTenkeyBtn()
	{
		// Removing ボタンの名前 must leave only the column index. Down buttons are told apart only by
		// "Down" appearing in the name.
		TouchedNo = int.Parse(btnName.Replace(ボタンの名前, string.Empty));

		if(btnName.Contains("Down"))
		{
			DownCount();
		}
		else
		{
			UpCount();
		}
	}

	protected virtual void UpCount()
	{
		// Up wraps after カウント上限値: with a limit of 9, 9 becomes 0, so the values run from 0 to 9.
		count[TouchedNo] = (count[TouchedNo] == カウント上限値) ? 0 : count[TouchedNo] + 1;

		DisplayChange ();
	}

	protected virtual void DownCount()
	{
		count[TouchedNo] = (count[TouchedNo] == 0) ? カウント上限値 : count[TouchedNo] - 1;

		DisplayChange ();
	}

	protected virtual void DisplayChange()
	{
		if(答え合わせのタイプ == AnswerCheckType.自動で答え合わせ)
		{
			AnswerChecker();
		}
	}
	#endregion

	#region 答え合わせ
	public virtual void AnswerChecker()
	{
	}
	#endregion
	#region ２種類の答え合わせ
	#endregion
	#region テンキー無効化
	protected virtual void TenkeyInvail()
	{
		for(int i = 0; i < upCountBtn.Count; i++)
		{
			if(!upCountBtn[i].IsNull())
			{
				upCountBtn[i].InVailCollider();
			}
			if(!downCountBtn[i].IsNull())
			{
				downCountBtn[i].InVailCollider();
			}
		}
		if(答え合わせのタイプ == AnswerCheckType.OKボタンを押して答え合わせ)
		{
			okBtn.InVailCollider();
		}
	}
	#endregion
	#endregion
}
