/*
 * Serializable tree of dialogue data. SerifData groups one common SerifText, SerifText lists per
 * stage and per character, choices and reactions. Each SerifText bundles a title with arrays of
 * short lines and conversations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameTextData;

//ゲーム内で使用するセリフのデータ
namespace GameTextData
{
	[System.Serializable]
	public class SerifData
	{
		[SerializeField, Space(5)]
		private SerifText 共通台詞;

		[SerializeField, Space(5)]
		private List<SerifText> ステージ別台詞 = new List<SerifText> ();

		[SerializeField, Space(5)]
		private List<SerifText> キャラクター別台詞 = new List<SerifText> ();

		[Space(5), SerializeField]
		private List<ChooseText> 選択肢 = new List<ChooseText>();

		[SerializeField, Space(5)]
		private List<ReactionText> リアクション = new List<ReactionText>();

		public SerifText CommomSerif { get { return 共通台詞; } }

		public List<SerifText> PerStageSerif { get { return ステージ別台詞; } }

		public List<SerifText> CharacterSerif { get { return キャラクター別台詞; } }

		public List<ChooseText> ChooseWord { get { return 選択肢; } }

		public List<ReactionText> Reaction { get { return リアクション; } }
	}

}

/// <summary>
/// SerifText sits outside the GameTextData namespace, in the global namespace.
/// </summary>
[System.Serializable]
public class SerifText
{
	[SerializeField, Space(5)]
	private string 名称;

	/// <summary>
	/// Unlike the lists in SerifData, these arrays have no initializer, so a SerifText created with
	/// new in code returns null from ShortTextData and Conversation.
	/// </summary>
	[SerializeField, Space(5)]
	private ShortTextData[] 短文;

	[SerializeField, Space(5)]
	private LongTextData[] 会話文;

	public string SerifTitle { get { return 名称; } }

	public ShortTextData[] ShortTextData {
		get { 
			return 短文; 
		} 
	}	

	public LongTextData[] Conversation {
		get { 
			return 会話文; 
		} 
	}

}
