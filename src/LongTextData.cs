/*
 * Serializable conversation made of a title and an ordered list of lines, each pairing a
 * character, a face and multiline text. The Space attributes only add gaps in the Inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using GameTextData;

[System.Serializable]
public class LongTextData 
{
	[SerializeField,Space(5)]
	private string 会話文名称;

	public string SerifTitle { get { return 会話文名称; } }

	[System.Serializable]
	public class LongText
	{
		[SerializeField,Space(3)]
		private CharaName キャラクター;

		[SerializeField,Space(3)]
		private CharaFaceType 表情;

		[SerializeField,Space(2),Multiline]
		private string 台詞;

		public CharaName Chara { get { return キャラクター; } }

		public CharaFaceType Face { get { return 表情; } }
		
		public string Serif { get { return 台詞; } }
	}

	[SerializeField,Space(5)]
	private List<LongText> 会話文 = new List<LongText>();

	/// <summary>
	/// This returns the stored list, so adding or removing entries changes the conversation itself.
	/// </summary>
	public List<LongText> longText { get { return 会話文; } }

}
