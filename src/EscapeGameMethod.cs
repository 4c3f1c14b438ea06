using UnityEngine;
using System.Linq;
using EscapeGameData;
public class EscapeGameMethod : Singleton<EscapeGameMethod> {

	static object[] _answer;

	void Awake(){
	}

	public object[] answer{
		get{ return _answer;}
		set{
			_answer = value;
		}
	}

	/// <summary>
	/// Checks the player's answer against the given answer.
	/// </summary>
	/// <param name="answer">Answer.</param>
	/// <param name="playerAnswer">Player answer.</param>
	public static bool AnswerChecker(object[] answer, params object[] playerAnswer){
		if(playerAnswer.SequenceEqual(answer)){
			return true;
		}
		return false;
	}
}
