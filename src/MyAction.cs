/*
 * Static coroutine and position helpers for scene objects. The coroutines act only while they are
 * iterated, for example through StartCoroutine. Those that move sprites change only
 * localPosition.y, keep x and z, and call the optional callback once at the end. isInStage
 * classifies the loaded scene by its name. X_Move and Y_Move shift a local position by an offset
 * in a single step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public static class MyAction
{
    /// <summary>
    /// Turns the collider off for _time seconds (default 1) and then back on. If the coroutine is
    /// stopped during the wait, the collider stays off.
    /// </summary>
    public static IEnumerator OneTimeColliderOff(Transform _hit, float _time = 1f)
    {
        _hit.collider.enabled = false;
        yield return new WaitForSeconds(_time);
        _hit.collider.enabled = true;
    }

    public static string GetSceneName()
    {
        return Application.loadedLevelName;
    }

    /// <summary>
    /// ステージ内にいるか判定
    /// </summary>
    /// <returns><c>true</c>, if in stage was ised, <c>false</c> otherwise.</returns>
    public static bool isInStage()
    {
        // Scene names starting with "st", such as "st01", count as stages. A name shorter than two
        // characters makes Substring throw.
        if (GetSceneName().Substring(0, 2) == "st")
            return true;

        return false;
    }

    /// <summary>
    /// Moves local y toward _tragetPos over about _time seconds, slowing down as it nears the end.
    /// </summary>
    public static IEnumerator LightMove_Y(SpriteRenderer _sprite, float _time,
                                          float _tragetPos, Action cb = null)
    {
        float pos = 0f;
        float addTime = 0f;
        Vector3 orignPos = _sprite.transform.localPosition;
        float startPos = _sprite.transform.localPosition.y;
        while (addTime < _time)
        {
            // Each step is deltaTime scaled by the remaining time, plus 0.001. Steps therefore
            // shrink near the end, while the fixed 0.001 keeps the loop advancing. With _time 1
            // and deltaTime 0.016, the first step is 0.017, and a step taken at addTime 0.9 is
            // about 0.0026.
            addTime += Time.deltaTime * (_time - addTime) + 0.001f;
            float progression = addTime / _time;
            // Mathf.Lerp clamps progression to 1 if a large deltaTime pushes addTime past _time.
            pos = Mathf.Lerp(startPos, _tragetPos, progression);
            _sprite.transform.localPosition = new Vector3(orignPos.x, pos, orignPos.z);
            // Within 0.01 s of the end, addTime jumps to _time, so the loop ends after this frame.
            var isNear = (_time - addTime) < 0.01;
            if (isNear)
            {
                addTime = _time;
            }
            yield return null;
        }

        // pos holds the last interpolated value, which lies within the final step of _tragetPos.
        // If _time is zero or less, the loop never runs and y becomes 0.
        _sprite.transform.localPosition = new Vector3(orignPos.x, pos, orignPos.z);
        if (cb != null)
            cb();
    }

    /// <summary>
    /// Moves local y linearly to _moveValue over _time seconds; _moveValue is an absolute target,
    /// not an offset.
    /// </summary>
    public static IEnumerator Move_Y<T>(T _sprite, float _time, float _moveValue, Action cb = null) where T : MonoBehaviour
    {
        float pos = 0f;
        float addTime = 0f;
        Vector3 orignPos = _sprite.transform.localPosition;
        float startPos = _sprite.transform.localPosition.y;
        // The <= test lets one more frame run after addTime passes _time, and Lerp clamps t to 1
        // there, so pos ends exactly on _moveValue. With _time 0, the first t is infinite and
        // clamps to 1. A negative _time skips the loop, leaving pos at 0.
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            pos = Mathf.Lerp(startPos, _moveValue, addTime / _time);
            _sprite.transform.localPosition = new Vector3(orignPos.x, pos, orignPos.z);
            yield return null;
        }
        _sprite.transform.localPosition = new Vector3(orignPos.x, pos, orignPos.z);
        if (cb != null)
            cb();
    }

    /// <summary>
    /// Same steps as the generic Move_Y, for a UISprite.
    /// </summary>
    public static IEnumerator Move_Y(UISprite _sprite, float _time, float _moveValue, Action cb = null)
    {
        float pos = 0f;
        float addTime = 0f;
        Vector3 orignPos = _sprite.transform.localPosition;
        float startPos = _sprite.transform.localPosition.y;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            pos = Mathf.Lerp(startPos, _moveValue, addTime / _time);
            _sprite.transform.localPosition = new Vector3(orignPos.x, pos, orignPos.z);
            yield return null;
        }
        _sprite.transform.localPosition = new Vector3(orignPos.x, pos, orignPos.z);
        if (cb != null)
            cb();
    }

    /// <summary>
    /// Same steps as the generic Move_Y, for a UI2DSprite.
    /// </summary>
    public static IEnumerator Move_Y(UI2DSprite _sprite, float _time, float _moveValue, Action cb = null)
    {
        float pos = 0f;
        float addTime = 0f;
        Vector3 orignPos = _sprite.transform.localPosition;
        float startPos = _sprite.transform.localPosition.y;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            pos = Mathf.Lerp(startPos, _moveValue, addTime / _time);
            _sprite.transform.localPosition = new Vector3(orignPos.x, pos, orignPos.z);
            yield return null;
        }
        _sprite.transform.localPosition = new Vector3(orignPos.x, pos, orignPos.z);
        if (cb != null)
            cb();
    }

    /// <summary>
    /// SpriteRenderer is a Component rather than a MonoBehaviour, so it cannot use the generic
    /// overload.
    /// </summary>
    public static IEnumerator Move_Y(SpriteRenderer _sprite, float _time, float _moveValue, Action cb = null)
    {
        float pos = 0f;
        float addTime = 0f;
        Vector3 orignPos = _sprite.transform.localPosition;
        float startPos = _sprite.transform.localPosition.y;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            pos = Mathf.Lerp(startPos, _moveValue, addTime / _time);
            _sprite.transform.localPosition = new Vector3(orignPos.x, pos, orignPos.z);
            yield return null;
        }
        _sprite.transform.localPosition = new Vector3(orignPos.x, pos, orignPos.z);
        if (cb != null)
            cb();
    }

    /// <summary>
    /// X軸移動
    /// </summary>
    /// <param name="_object">Object</param>
    /// <param name="_value">Value</param>
    public static void X_Move(GameObject _object, float _value = 0)
    {
        Vector3 temp = _object.transform.localPosition;
        // Adds _value to local x and keeps y and z; the default 0 leaves the position unchanged.
        _object.transform.localPosition = new Vector3(temp.x + _value, temp.y, temp.z);
    }

    public static void X_Move(tk2dSprite _object, float _value = 0)
    {
        Vector3 temp = _object.transform.localPosition;
        _object.transform.localPosition = new Vector3(temp.x + _value, temp.y, temp.z);
    }

    public static void X_Move(UISprite _object, float _value = 0)
    {
        Vector3 temp = _object.transform.localPosition;
        _object.transform.localPosition = new Vector3(temp.x + _value, temp.y, temp.z);
    }

    /// <summary>
    /// Y軸移動
    /// </summary>
    /// <param name="_object">Object</param>
    /// <param name="_value">Value</param>
    public static void Y_Move(GameObject _object, float _value = 0)
    {
        Vector3 temp = _object.transform.localPosition;
        // Adds _value to local y and keeps x and z. The overloads below repeat this for other
        // component types through their transform.
        _object.transform.localPosition = new Vector3(temp.x, temp.y + _value, temp.z);
    }

    public static void Y_Move(tk2dSprite _object, float _value = 0)
    {
        Vector3 temp = _object.transform.localPosition;
        _object.transform.localPosition = new Vector3(temp.x, temp.y + _value, temp.z);
    }

    public static void Y_Move(UISprite _object, float _value = 0)
    {
        Vector3 temp = _object.transform.localPosition;
        _object.transform.localPosition = new Vector3(temp.x, temp.y + _value, temp.z);
    }

    public static void Y_Move(UIInput _object, float _value = 0)
    {
        Vector3 temp = _object.transform.localPosition;
        _object.transform.localPosition = new Vector3(temp.x, temp.y + _value, temp.z);
    }
}
