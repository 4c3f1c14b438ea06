/*
 * Number keypad. Each touch sets the touched display's sprite to the base name joined with that
 * display's count. AnswerChecker counts the entry as correct when answer and count hold the same
 * values in the same order, informs GameManager when present, and after success schedules
 * TenkeyInvail.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 数字を入力するテンキー
/// </summary>
public class NumberTenkey : Tenkey
{
    [SerializeField]
    string 数字の基本画像名;

    [SerializeField]
    List<int> answer = new List<int>();

    protected override void DisplayChange()
    {
        //変更文字をセットするだけ
        string spriteName = PublicMethod.StringBuild(数字の基本画像名, count[TouchedNo]);
        tenkeyDisplay[TouchedNo].SetSprite(spriteName);
        base.DisplayChange();
    }

    public override void AnswerChecker()
    {
        bool correctOrIncorrect = answer.SequenceEqual(count);
        if (!Singleton<GameManager>.Instance.IsNull())
            Singleton<GameManager>.Instance.GetAnswerWithTenkey(correctOrIncorrect);

        if (correctOrIncorrect)
            Invoke("TenkeyInvail", 0.12f);
    }
}
