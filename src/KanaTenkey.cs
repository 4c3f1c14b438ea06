/*
 * Kana keypad. A touch sets the touched display to the sprite named by the base name plus the kana
 * string chosen by that display's count. AnswerChecker compares either the counts or the shown
 * sprite names with the answer. It reports the result to GameManager when an instance exists, and
 * after a correct answer it schedules TenkeyInvail 0.12 s later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// かな入力をするテンキー
/// </summary>
public class KanaTenkey : Tenkey
{
    [SerializeField]
    AnswerType type;

    [SerializeField, Space(5)]
    string かなの基本画像名;
    [SerializeField]
    List<string> kana = new List<string>();

    [SerializeField, Space(5)]
    List<int> answer = new List<int>();


    [SerializeField, Space(5)]
    List<string> answer_string = new List<string>();

    /// <summary>
    /// Chooses which comparison AnswerChecker runs: counts against answer, or sprite names against
    /// answer_string.
    /// </summary>
    enum AnswerType
    {
        数値,
        文字列
    }

    protected override void DisplayChange()
    {
        //変更文字をセットするだけ
        string spriteName = PublicMethod.StringBuild(かなの基本画像名, kana[count[TouchedNo]]);
        tenkeyDisplay[TouchedNo].SetSprite(spriteName);
        base.DisplayChange();
    }

    public override void AnswerChecker()
    {
        bool correctOrIncorrect = false;

        if (type == AnswerType.数値)
            correctOrIncorrect = IntAnswerChecker();

        else if (type == AnswerType.文字列)
            correctOrIncorrect = StrigAnswerChecker();

        if(!Singleton<GameManager>.Instance.IsNull())
        Singleton<GameManager>.Instance.GetAnswerWithTenkey(correctOrIncorrect);


        if (correctOrIncorrect)
            Invoke("TenkeyInvail", 0.12f);
    }

    bool IntAnswerChecker()
    {
        // SequenceEqual needs the same length and order: answer {2,0,1} matches count {2,0,1} but
        // not {2,0} or {1,0,2}.
        return answer.SequenceEqual(count);
    }

    /// <summary>
    /// ディスプレイの画像の何回目のタッチと、その時の画像の名前が上から一致するか判定する
    /// </summary>
    /// <returns><c>true</c>, if checker was strigd, <c>false</c> otherwise.</returns>
    bool StrigAnswerChecker()
    {
        List<bool> correctList = new List<bool>();
        for (int i = 0; i < tenkeyDisplay.Count; i++)
        {
            //リストの要素 == 画像名に基本名が入っていなければ正解	画像名に基本名を入れた値とリストの要素を一致させる
            //基本名以外は正解でないので除去すれば正しく文字列比較できる
           bool b = tenkeyDisplay[i].GetCurrentSpriteDef().name.Replace(かなの基本画像名, string.Empty) == answer_string[i] ? true : false;
            correctList.Add(b);
        }
        return !correctList.Contains(false);
    }
}
