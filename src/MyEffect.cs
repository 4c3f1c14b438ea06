/*
 * Static helpers for short visual and sound effects. They cover a PlayerPrefs flag that remembers
 * an app review, reading a number from an object name, collider switches, and coroutines that
 * press, flash, scale or fade sprites, labels and audio categories. The fades share one pattern:
 * read the start value, advance addTime by Time.deltaTime, lerp toward a target given on a 0–255
 * scale, write the exact target after the loop, then call the optional callback. The coroutines
 * act only while iterated, and stopping one leaves its value wherever the last frame put it.
 */
using UnityEngine;
using System.Collections;
using System;

using System.Collections.Generic;


public static class MyEffect
{

    #region アプリレビューのポップを作るかどうか　一回でもレビューしたら作らない
    public static void SetReviewMemory()
    {
        // Stores "ReviewOK" under the key "AnswerReview". isReviewed reads the same key and
        // string, so both must be changed together.
        PlayerPrefs.SetString("AnswerReview", "ReviewOK");
    }

    public static bool isReviewed()
    {
        // An unset key returns the empty default, which reads as not reviewed.
        return PlayerPrefs.GetString("AnswerReview", string.Empty) == "ReviewOK";
    }
    #endregion

    /// <summary>
    /// すべて0に初期化
    /// </summary>
    /// <param name="_value">Value.</param>
    public static void ResetValue(params object[] _value)
    {
        for (int i = 0; i < _value.Length; i++)
        {
            // Writes a boxed int 0 into each slot of the array. Separately listed arguments are
            // gathered into a new array, so only a caller that passes its own object[] sees the
            // change.
            _value[i] = 0;
        }
    }

    #region ゲームオブジェクトの番号を文字列から出して返す
    public static int GetObjectNo(Transform _hit, int _no)
    {
        // Parses the name from index _no onward: the name "key12" with _no 3 gives 12. Text that
        // isn't digits makes Int32.Parse throw a FormatException, and a _no past the name's length
        // makes Substring throw.
        return Int32.Parse(_hit.name.Substring(_no));
    }
    #endregion

    /// <summary>
    /// 引数を全て空文字
    /// </summary>
    /// <param name="_value">Value.</param>
    public static void ResetValue(params string[] _value)
    {
        for (int i = 0; i < _value.Length; i++)
        {
            // As with the object overload, only an array the caller passes directly keeps the
            // empty strings.
            _value[i] = string.Empty;
        }
    }

    /// <summary>
    /// Invals the collider.
    /// </summary>
    /// <param name="_sprite">Sprite.</param>
    /// 指定されたスプライトのコライダーを可否を切り替える
    public static void InvailCollider(params GameObject[] _sprite)
    {
        for (int i = 0; i < _sprite.Length; i++)
        {
            // Calls the InVailCollider extension on each element, in order.
            _sprite[i].InVailCollider();
        }
    }

    public static void InvailCollider(params tk2dSprite[] _sprite)
    {
        for (int i = 0; i < _sprite.Length; i++)
        {
            _sprite[i].InVailCollider();
        }
    }

    public static void InvailCollider(params UISprite[] _sprite)
    {
        for (int i = 0; i < _sprite.Length; i++)
        {
            _sprite[i].InVailCollider();
        }
    }

    public static IEnumerator PushEffect(SpriteRenderer _sprite, float _time = 0.1f)
    {
        // Unity's == also treats a destroyed object as null, so a destroyed sprite ends the
        // coroutine at once.
        if (_sprite == null)
            yield break;

        Color color = _sprite.color;
        _sprite.Invaild();
        yield return new WaitForSeconds(_time);
        _sprite.Vaild();
        // Restores the color saved before Invaild, replacing whatever color the sprite has after
        // Vaild.
        _sprite.color = color;
    }

    public static IEnumerator PushEffect(tk2dSprite _sprite, float _time = 0.1f)
    {
        if (_sprite == null)
            yield break;
        // Unlike the SpriteRenderer overload, this one does not save or restore the color.
        _sprite.Invaild();
        yield return new WaitForSeconds(_time);
        _sprite.Vaild();
    }

    public static IEnumerator PushChangeEffect(tk2dSprite _sprite, string _oneName, string _twoName, float _time = 0.1f)
    {
        if (_sprite == null)
            yield break;

        // Shows _oneName for _time seconds, then switches to _twoName.
        _sprite.SetSprite(_oneName);
        yield return new WaitForSeconds(_time);
        _sprite.SetSprite(_twoName);
    }

    public static IEnumerator PushShowEffect(SpriteRenderer _sprite, float _time = 0.1f)
    {
        if (_sprite == null)
            yield break;

        // Shows the sprite for _time seconds and then hides it, whatever its visibility was
        // before.
        _sprite.Show();
        yield return new WaitForSeconds(_time);
        _sprite.Hide();
    }

    /// <summary>
    /// _spriteに設定された数だけ点滅する
    /// </summary>
    /// <param name="_sprite">Sprite.</param>
    /// <param name="_flushCount">Flush count.</param>
    public static IEnumerator RedFlush(tk2dSprite _sprite, int _flushCount = 10)
    {
        // The object is activated first so the blinking can be seen. It is deactivated at the end
        // regardless of its starting state.
        if (!_sprite.ActiveSelf())
            _sprite.SetActive(true);

        _sprite.color = new Color(0.772549f, 0.06666667f, 0.06666667f);

        // Each pass flips visibility and waits 0.05 s, so the default 10 passes take 0.5 s. The
        // final Show runs whatever the count.
        for (int i = 0; i < _flushCount; i++)
        {
            if (_sprite.isRenderer())
                _sprite.Hide();
            else
                _sprite.Show();
            yield return new WaitForSeconds(0.05f);
        }
        // The tint set above stays on the sprite after it is deactivated.
        _sprite.Show();
        if (_sprite.ActiveSelf())
            _sprite.SetActive(false);
    }

    /// <summary>
    /// _spriteに設定された数だけ点滅する
    /// </summary>
    /// <param name="_sprite">Sprite.</param>
    /// <param name="_flushCount">Flush count.</param>
    public static IEnumerator WhiteFlush(tk2dSprite _sprite, int _flushCount = 10)
    {
        if (!_sprite.ActiveSelf())
            _sprite.SetActive(true);

        // Same steps as RedFlush, with a white tint.
        _sprite.color = Color.white;

        for (int i = 0; i < _flushCount; i++)
        {
            if (_sprite.isRenderer())
                _sprite.Hide();
            else
                _sprite.Show();
            yield return new WaitForSeconds(0.05f);
        }
        _sprite.Show();
        if (_sprite.ActiveSelf())
            _sprite.SetActive(false);
    }

    /// <summary>
    /// ランダムフラッシュ
    /// </summary>
    /// <returns>The flush effect.</returns>
    /// <param name="_sprite">Sprite.</param>
    /// <param name="_rate">Rate.</param>
    public static IEnumerator RandomFlushEffect(tk2dSprite _sprite, int _rate = 30)
    {
        int no = 0;
        // Random.Range(0, 100) with ints returns 0 to 99, so no never drops below 0. The loop runs
        // every frame until the coroutine is stopped.
        while (no > -1)
        {
            Debug.Log("move ============== ");
            no = UnityEngine.Random.Range(0, 100);
            // The sprite is shown on frames where the roll is at least _rate. With _rate 30, about
            // 70 frames in 100 show it.
            if (no >= _rate)
                _sprite.Show();
            else
                _sprite.Hide();
            yield return null;
        }
    }

    public static IEnumerator TapScaleEffect(tk2dSprite _sprite)
    {
        Vector3 originScale = _sprite.scale;
        // The collider is off while the sprite is enlarged and comes back on after 0.1 s.
        _sprite.InVailCollider();
        // Scales x and y by 1.1 and forces z to 1. The restore below also writes z as 1, so any
        // other original z is not kept.
        _sprite.scale = new Vector3(_sprite.scale.x * 1.1f, _sprite.scale.y * 1.1f, 1f);
        yield return new WaitForSeconds(0.1f);
        _sprite.scale = new Vector3(originScale.x, originScale.y, 1f);
        _sprite.VailCollider();
    }

    /// <summary>
    /// 指定された名前のボリュームをフェードさせる
    /// </summary>
    /// <returns> Coroutine Yield</returns>
    /// <param name="_name">  Ctegory name</param>
    /// <param name="_time">  Fade time</param>
    /// <param name="_targetV"> Default value = 0f</param>
    public static IEnumerator SoundFade(string _name, float _time, float _targetV = 0f, Action cb = null)
    {
        float addTime = 0f;
        // The volume belongs to an AudioController category and is read once, at the start.
        float startVolume = AudioController.GetCategoryVolume(_name);

        // As in the Move_Y coroutines, the <= test runs one extra frame in which Lerp clamps t to
        // 1.
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            float v = Mathf.Lerp(startVolume, _targetV, addTime / _time);
            AudioController.SetCategoryVolume(_name, v);
            yield return null;
        }
        // Writes the exact target so the fade ends on it even if no frame ran, for example with a
        // negative _time.
        AudioController.SetCategoryVolume(_name, _targetV);
        if (cb != null)
            cb();
    }

    /// <summary>
    /// _targetA is on a 0–255 scale while Color.a is 0–1. _targetA 128 ends at 128/255, about
    /// 0.502, and the default 255 ends fully opaque.
    /// </summary>
    public static IEnumerator AlphaFade(SpriteRenderer _sprite, float _time, float _targetA = 255, Action cb = null)
    {
        float addTime = 0f;
        float startA = _sprite.color.a;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            float a = Mathf.Lerp(startA, _targetA / 255, addTime / _time);
            // RGB is read from the current color each frame, so color changes made elsewhere
            // during the fade are kept.
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, a);
            yield return null;
        }
        _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, _targetA / 255);
        if (cb != null)
            cb();
    }

    public static IEnumerator AlphaFade(SpriteRenderer[] _sprite, float _time, float _targetA = 255, Action cb = null)
    {
        float addTime = 0f;
        // All start alphas are captured before anything changes; a null element throws here.
        List<float> startA = new List<float>();
        for (int i = 0; i < _sprite.Length; i++)
        {
            startA.Add(_sprite[i].color.a);
        }
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            for (int i = 0; i < startA.Count; i++)
            {
                float a = Mathf.Lerp(startA[i], _targetA / 255, addTime / _time);
                _sprite[i].color = new Color(_sprite[i].color.r, _sprite[i].color.g, _sprite[i].color.b, a);
            }

            yield return null;
        }
        for (int i = 0; i < startA.Count; i++)
        {
            _sprite[i].color = new Color(_sprite[i].color.r, _sprite[i].color.g, _sprite[i].color.b, _targetA / 255);
        }
        if (cb != null)
            cb();
    }

    public static IEnumerator AlphaFade_tk2d<T>(T _sprite, float _time, float _targetA = 255, Action cb = null) where T : tk2dBaseSprite
    { 
        float addTime = 0f;
        float startA = _sprite.color.a;
        // A start alpha above 1 is treated as 0–255 and rescaled, so 200 becomes about 0.784 and
        // the lerp runs on the 0–1 scale.
        if (startA > 1.0f)
            startA /= 255;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            float a = Mathf.Lerp(startA, _targetA / 255, addTime / _time);
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, a);
            yield return null;
        }
        _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, _targetA / 255);
        if (cb != null)
            cb();
    }

    public static IEnumerator AlphaFade<T>(T _sprite, float _time, float _targetA = 255, Action cb = null) where T : UIRect
    {
        float addTime = 0f;
        float startA = _sprite.alpha;
        // UIRect exposes alpha as a single float; the same above-1 rescale applies before the
        // lerp.
        if (startA> 1.0f)
            startA /= 255;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            float a = Mathf.Lerp(startA, _targetA / 255, addTime / _time);
            _sprite.alpha = a;
            yield return null;
        }
        _sprite.alpha = _targetA / 255;
        if (cb != null)
            cb();
    }

    public static IEnumerator AlphaFade(UILabel _sprite, float _time, float _targetA = 255, Action cb = null)
    {
        float addTime = 0f;
        // This overload does no rescale; the label's start alpha is used exactly as read.
        float startA = _sprite.color.a;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            float a = Mathf.Lerp(startA, _targetA / 255, addTime / _time);
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, a);
            yield return null;
        }
        _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, _targetA / 255);
        if (cb != null)
            cb();
    }

    /// <summary>
    /// Fades RGB to targets on a 0–255 scale and keeps the current alpha: (255, 0, 0) ends at color
    /// (1, 0, 0). The defaults end on white.
    /// </summary>
    public static IEnumerator ColorFade(SpriteRenderer _sprite, float _time, float _targetR = 255, float _targetG = 255, float _targetB = 255, Action cb = null)
    {
        float addTime = 0f;
        float startR = _sprite.color.r;
        float startG = _sprite.color.g;
        float startB = _sprite.color.b;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            float r = Mathf.Lerp(startR, _targetR / 255, addTime / _time);
            float g = Mathf.Lerp(startG, _targetG / 255, addTime / _time);
            float b = Mathf.Lerp(startB, _targetB / 255, addTime / _time);
            _sprite.color = new Color(r, g, b, _sprite.color.a);
            yield return null;
        }
        _sprite.color = new Color(_targetR / 255, _targetG / 255, _targetB / 255, _sprite.color.a);
        if (cb != null)
            cb();
    }

    public static IEnumerator ColorFade(SpriteRenderer[] _sprite, float _time, float _targetR = 255, float _targetG = 255, float _targetB = 255, Action cb = null)
    {
        float addTime = 0f;

        // Three parallel lists hold each sprite's start channels at that sprite's index.
        List<float> startR = new List<float>();
        List<float> startG = new List<float>();
        List<float> startB = new List<float>();

        for (int i = 0; i < _sprite.Length; i++)
        {
            startR.Add(_sprite[i].color.r);
            startG.Add(_sprite[i].color.g);
            startB.Add(_sprite[i].color.b);
        }
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            for (int i = 0; i < startR.Count; i++)
            {
                float r = Mathf.Lerp(startR[i], _targetR / 255, addTime / _time);
                float g = Mathf.Lerp(startG[i], _targetG / 255, addTime / _time);
                float b = Mathf.Lerp(startB[i], _targetB / 255, addTime / _time);
                _sprite[i].color = new Color(r, g, b, _sprite[i].color.a);
            }
            yield return null;
        }
        for (int i = 0; i < startR.Count; i++)
        {
            // Every sprite ends on the same exact target color, each keeping its own alpha.
            _sprite[i].color = new Color(_targetR / 255, _targetG / 255, _targetB / 255, _sprite[i].color.a);
        }
        if (cb != null)
            cb();
    }

    public static IEnumerator ColorFade(tk2dSprite _sprite, float _time, float _targetR = 255, float _targetG = 255, float _targetB = 255, Action cb = null)
    {
        float addTime = 0f;
        float startR = _sprite.color.r;
        float startG = _sprite.color.g;
        float startB = _sprite.color.b;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            float r = Mathf.Lerp(startR, _targetR / 255, addTime / _time);
            float g = Mathf.Lerp(startG, _targetG / 255, addTime / _time);
            float b = Mathf.Lerp(startB, _targetB / 255, addTime / _time);
            _sprite.color = new Color(r, g, b, _sprite.color.a);
            yield return null;
        }
        _sprite.color = new Color(_targetR / 255, _targetG / 255, _targetB / 255, _sprite.color.a);
        if (cb != null)
            cb();
    }

    /// <summary>
    /// Same steps as the SpriteRenderer overload, for a UISprite; the overloads that follow repeat
    /// them for UI2DSprite and UILabel.
    /// </summary>
    public static IEnumerator ColorFade(UISprite _sprite, float _time, float _targetR = 255, float _targetG = 255, float _targetB = 255, Action cb = null)
    {
        float addTime = 0f;
        float startR = _sprite.color.r;
        float startG = _sprite.color.g;
        float startB = _sprite.color.b;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            float r = Mathf.Lerp(startR, _targetR / 255, addTime / _time);
            float g = Mathf.Lerp(startG, _targetG / 255, addTime / _time);
            float b = Mathf.Lerp(startB, _targetB / 255, addTime / _time);
            _sprite.color = new Color(r, g, b, _sprite.color.a);
            yield return null;
        }
        _sprite.color = new Color(_targetR / 255, _targetG / 255, _targetB / 255, _sprite.color.a);
        if (cb != null)
            cb();
    }

    public static IEnumerator ColorFade(UI2DSprite _sprite, float _time, float _targetR = 255, float _targetG = 255, float _targetB = 255, Action cb = null)
    {
        float addTime = 0f;
        float startR = _sprite.color.r;
        float startG = _sprite.color.g;
        float startB = _sprite.color.b;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            float r = Mathf.Lerp(startR, _targetR / 255, addTime / _time);
            float g = Mathf.Lerp(startG, _targetG / 255, addTime / _time);
            float b = Mathf.Lerp(startB, _targetB / 255, addTime / _time);
            _sprite.color = new Color(r, g, b, _sprite.color.a);
            yield return null;
        }
        _sprite.color = new Color(_targetR / 255, _targetG / 255, _targetB / 255, _sprite.color.a);
        if (cb != null)
            cb();
    }

    public static IEnumerator ColorFade(UILabel _sprite, float _time, float _targetR = 255, float _targetG = 255, float _targetB = 255, Action cb = null)
    {
        float addTime = 0f;
        float startR = _sprite.color.r;
        float startG = _sprite.color.g;
        float startB = _sprite.color.b;
        while (addTime <= _time)
        {
            addTime += Time.deltaTime;
            float r = Mathf.Lerp(startR, _targetR / 255, addTime / _time);
            float g = Mathf.Lerp(startG, _targetG / 255, addTime / _time);
            float b = Mathf.Lerp(startB, _targetB / 255, addTime / _time);
            _sprite.color = new Color(r, g, b, _sprite.color.a);
            yield return null;
        }
        _sprite.color = new Color(_targetR / 255, _targetG / 255, _targetB / 255, _sprite.color.a);
        if (cb != null)
            cb();
    }

    public static IEnumerator OneTimeColliderOff(tk2dSprite _sprite, float _time)
    {
        // Greys the sprite and disables whichever of the 3D and 2D colliders exist, for _time
        // seconds.
        _sprite.color = Color.gray;
        if (_sprite.collider != null)
            _sprite.collider.enabled = false;
        if (_sprite.collider2D != null)
            _sprite.collider2D.enabled = false;
        yield return new WaitForSeconds(_time);
        if (_sprite.collider != null)
            _sprite.collider.enabled = true;
        if (_sprite.collider2D != null)
            _sprite.collider2D.enabled = true;
        // The sprite ends on white, not on the color it had before.
        _sprite.color = Color.white;
    }

    public static IEnumerator OneTimeColliderOff(UISprite _sprite, float _time)
    {
        // Same steps as the tk2dSprite overload, ending white as well.
        _sprite.color = Color.gray;
        if (_sprite.collider != null)
            _sprite.collider.enabled = false;
        if (_sprite.collider2D != null)
            _sprite.collider2D.enabled = false;
        yield return new WaitForSeconds(_time);
        if (_sprite.collider != null)
            _sprite.collider.enabled = true;
        if (_sprite.collider2D != null)
            _sprite.collider2D.enabled = true;
        _sprite.color = Color.white;
    }
}
