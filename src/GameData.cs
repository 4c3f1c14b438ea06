/*
 * ScriptableObject asset holding one SerifData, returned by reference through SerifData.
 */
using UnityEngine;
using GameTextData;

public class GameData : ScriptableObject 
{
	[SerializeField]
	private SerifData 文庫;

	public SerifData SerifData { get { return 文庫; } }
}
