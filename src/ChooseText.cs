/*
 * Serializable choice entry with a title and multiline option lines; Text hands out the stored
 * list itself.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChooseText 
{
	[SerializeField]
	private string 選択肢タイトル;
	
	[SerializeField,Multiline]
	private List<string> 選択文言 = new List<string> ();

	public List<string> Text { 
		get { 
			return 選択文言; 
		}
	}

}
