/*
 * Marker sprite placed among AdManager's children to show where an ad goes. basetag names the
 * AdSetting entry; each child renderer is one base object whose box AdManager projects to
 * screen margins.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdSpriteBase : MonoBehaviour
{
	// AdSettingの項目名（レクタングル等）と同じにする
	public string basetag;
	List<BaseObj> baseObjList;
	// 初めて読まれた時に子から集める（AdManagerの初期化が先に走ってもよいように）
	public List<BaseObj> BaseObjList
	{
		get
		{
			if (baseObjList == null)
				Collect();
			return baseObjList;
		}
	}

	public class BaseObj
	{
		public Renderer render;
		public Bounds RenderBox { get { return render.bounds; } }
	}

	// 子の目印を並び順に取り直す。画面座標へはAdManagerがカメラで変換するので、camは使わない
	public void Pointinit(Camera cam)
	{
		Collect();
	}

	void Collect()
	{
		baseObjList = new List<BaseObj>();
		foreach (Transform child in transform)
		{
			if (child.renderer != null)
				baseObjList.Add(new BaseObj { render = child.renderer });
		}
	}
}
