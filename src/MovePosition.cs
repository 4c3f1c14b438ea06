/*
 * Moves the object along its Y axis each time it is clicked, switching between the Y of targetPos
 * and the Y recorded in Awake. Each click calls InVailCollider, stores a MyAction.Move_Y coroutine
 * in iterator and starts it. The coroutine's callback passes iterator to EscapeGame and calls
 * VailCollider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EscapeGameData;

#region Class
public class MovePosition : MonoBehaviour
{
    /// <summary>
    /// 元の座標の保存場所
    /// </summary>
    Vector3 originPos;
    /// <summary>
    /// 目標の座標で移動できれば変更する
    /// </summary>
    [SerializeField]
    Vector3 targetPos;
    /// <summary>
    /// 移動させるのにかかる時間
    /// </summary>
    [SerializeField]
    float 移動時間;
    /// <summary>
    /// その媒体が移動しているか否か
    /// </summary>
    bool isMoved;
    /// <summary>
    /// アクションをリセットするのに必要な変数
    /// </summary>
    IEnumerator iterator;

    /// <summary>
    /// 最初に原点をセットする処理
    /// </summary>
    void Awake()
    {
        originPos = transform.localPosition;
    }

    /// <summary>
    /// クリック判定
    /// </summary>
    void OnMouseDown()
    {
        MoveObject();
    }

    /// <summary>
    /// オブジェクト移動判定処理
    /// </summary>
    void MoveObject()
    {
        // isMoved flips as soon as a move starts, not when it ends, so it records the direction of
        // the latest move; only the y of targetPos and originPos is ever passed on.
        if (isMoved)
        {
            // 移動しているならば移動前の座標に戻す。
            MoveToOriginPos();
        }
        else if (!isMoved)
        {
            // 移動していないならば移動先のY座標に移動させる
            MoveToTarget();
        }
    }

    /// <summary>
    /// 指定した座標に移動をし終えたら使用しているコライダーを入れる
    /// </summary>
    void MoveToTarget()
    {
        this.InVailCollider<MovePosition>();
        iterator = MyAction.Move_Y(this, 移動時間, targetPos.y, () =>
        {
            // The lambda reads the iterator field when it runs, not when it is created, so it
            // passes whichever coroutine was stored last.
            EscapeGame.Instance.EndResetCoroutine(iterator);
            this.VailCollider<MovePosition>();
        });
        StartCoroutine(iterator);
        isMoved = true;
    }
    /// <summary>
    /// 移動しているオブジェクトを元の座標に戻す処理
    /// </summary>
    void MoveToOriginPos()
    {
        this.InVailCollider<MovePosition>();
        iterator = MyAction.Move_Y(this, 移動時間, originPos.y, () =>
        {
            EscapeGame.Instance.EndResetCoroutine(iterator);
            this.VailCollider<MovePosition>();
        });
        StartCoroutine(iterator);
        isMoved = false;
    }
}
#endregion
