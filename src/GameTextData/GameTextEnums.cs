/*
 * Enums of the dialogue data. CharaFaceType names are face-sprite suffixes ("キャラ_" + name,
 * "st12表情_" + name); none keeps the current face. TextDispMode: letter by letter, or all at once.
 */
namespace GameTextData
{
	public enum CharaName
	{
		none, 俺, 紫穂
	}

	public enum CharaFaceType
	{
		none, 通常
	}

	public enum TextDispMode
	{
		文字送り表示, 一括表示
	}
}
