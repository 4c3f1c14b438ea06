using UnityEngine;

using System;

public class MyMath : MonoBehaviour 
{
    /// <summary>
    /// 絶対値を返す
    /// </summary>
    /// <param name="_value"> float 絶対値に変換するデータ </param>
    /// <returns></returns>
    public static float Abs(float _value)
    {
        return Math.Abs(_value);
    }

    public static int Abs(int _value)
    {
        return Math.Abs(_value);
    }
}
