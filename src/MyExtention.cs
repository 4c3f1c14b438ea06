/*
 * Small extensions the game calls everywhere: null checks that also see destroyed Unity objects,
 * event tables, the nend gravity bits, playing an object's animation, sizing an item icon, and
 * the no-argument SetActive that shows a widget's object.
 */
using System.Collections.Generic;
using UnityEngine;
using NendUnityPlugin.Common;

public static class MyExtention
{
	public static bool IsNull<T>(this T _this) where T : class
	{
		return _this is Object obj ? obj == null : _this == null;
	}

	//キーと値を順に登録する。同じキーは後から登録した値で上書き
	public static void AddTable<TKey, TValue>(this Dictionary<TKey, TValue> _this, TKey[] keys, TValue[] values)
	{
		for (int i = 0; i < keys.Length; i++) _this[keys[i]] = values[i];
	}

	public static void AddList<T>(this List<T> _this, T[] items)
	{
		_this.AddRange(items);
	}

	//重力指定をビットで合成した値
	public static int GetBitGravity(Gravity[] gravity)
	{
		int bit = 0;
		foreach (Gravity g in gravity) bit |= (int)g;
		return bit;
	}

	public static void PlayAnime(this GameObject _this)
	{
		_this.animation.Play();
	}

	//アイテム画像をアイテムBOXの大きさ(px)に合わせる
	public static void FitItemBox(this UISprite _this, int size)
	{
		_this.width = size;
		_this.height = size;
	}

	public static void SetActive<T>(this T _this) where T : MonoBehaviour
	{
		_this.gameObject.SetActive(true);
	}
}
