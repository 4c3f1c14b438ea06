/*
 * Serializable reaction entry: a name plus True and Bad lists of lines, each line pairing a
 * character, a face and multiline text. The nested LongText is its own type, distinct from
 * LongTextData.LongText despite the same fields.
 */
using UnityEngine;
using System.Collections.Generic;
using GameTextData;

[System.Serializable]
public class ReactionText
{
	[SerializeField]
	private string リアクション名;

	[System.Serializable]
	public class LongText
	{
		[SerializeField]
		private CharaName キャラクター;

		[SerializeField]
		private CharaFaceType 表情;

		[SerializeField,Multiline]
		private string 台詞;

		public CharaName Chara { get { return キャラクター; } }

		public CharaFaceType Face { get { return 表情; } }

		public string Serif { get { return 台詞; } }


	}

	/// <summary>
	/// Both lists start empty, so TrueText and BadText never return null on a new instance.
	/// </summary>
	[SerializeField]
	private List<LongText> Trueリアクション = new List<LongText>();

	[SerializeField]
	private List<LongText> Badリアクション = new List<LongText>();

	public List<LongText> TrueText 
	{ 
		get 
		{ 
			return Trueリアクション;
		} 
	}

	public List<LongText> BadText 
	{ 
		get 
		{ 
			return Badリアクション; 
		} 
	}
}
