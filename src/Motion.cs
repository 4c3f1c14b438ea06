/*
 * Holds a generic coroutine that reads a MonoBehaviour's local position and then yields null every
 * frame without ending.
 */
using UnityEngine;
using System.Collections;

public static class Motion {



    public static IEnumerator MoveSoft<T>(T _object,float _time = 1f,float _targetPos = 0)where T:MonoBehaviour
    {
        Vector3 orignPos = _object.transform.localPosition;
        float nowPos = 0f;
        float diffLong = _targetPos - nowPos;

        while (true) {
            yield return null;
        }




    }



}
