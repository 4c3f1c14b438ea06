/*
 * Serializable single line holding a title, the speaking character, the face to show and multiline
 * text, each exposed read-only.
 */
using UnityEngine;
using GameTextData;

[System.Serializable]
public class ShortTextData
{
	[SerializeField, Space(5)]
	private string 短文名称;

	[SerializeField, Space(5)]
	private CharaName キャラクター;

	[SerializeField, Space(5)]
	private CharaFaceType 表情;

	[SerializeField, Multiline, Space(5)]
	private string 短文のテキスト;

	public string TextTitle { get { return 短文名称; } }

	public CharaName Chara { get { return キャラクター; } }

	public CharaFaceType Face { get { return 表情; } }

	public string Serif { get { return 短文のテキスト; } }

}
