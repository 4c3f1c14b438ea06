/*
 * Symbol keypad. The touched display shows the base name joined with its count. The entry is
 * correct only when answer and count match element by element in order; the result then goes to
 * GameManager when present, and success schedules TenkeyInvail 0.12 s later.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 記号を入力するテンキー
/// </summary>
public class MarkTenkey : Tenkey
{
    [SerializeField]
    string 画像の基本画像名;

    [SerializeField]
    List<int> answer = new List<int>();

    protected override void DisplayChange()
    {
        //変更文字をセットするだけ
        string spriteName = PublicMethod.StringBuild(画像の基本画像名, count[TouchedNo]);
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
