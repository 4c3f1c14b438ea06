// Test support for the stand-alone components: the tenkeys' GameManager and a tenkey as a scene holds it.
using System;
using System.Collections.Generic;
using UnityEngine;

// The stage's GameManager as the tenkeys reach it (Singleton<GameManager>.Instance), recording what they report.
// Disabled, so GameManager's own Start (which needs a whole stage) does not run.
public class TenkeyReceiver : GameManager
{
	public List<bool> Got = new List<bool>();
	public override void GetAnswerWithTenkey(bool _result) { Got.Add(_result); }

	public static TenkeyReceiver Make()
	{
		var r = SceneFile.Make<TenkeyReceiver>("GameManager");
		r.enabled = false;
		return r;
	}
}

public static class ComponentScene
{
	// Keypads.Tenkey built as a scene holds it; wire sets the subclass's fields. One frame runs so Start has counted the columns.
	public static T Tenkey<T>(int columns, int limit, bool okButton, Action<T> wire) where T : Tenkey
	{
		return (T)Tenkey(typeof(T), columns, limit, okButton, t => wire((T)t));
	}

	public static Tenkey Tenkey(Type type, int columns, int limit, bool okButton, Action<Tenkey> wire)
	{
		Tenkey k = null;
		EngineHost.Build(() => wire(k = Keypads.Tenkey(type, null, columns, limit, okButton)));
		EngineHost.RunFrames(1);
		return k;
	}

	// Whether any of the tenkey's keys (and its OK button) can still be tapped.
	public static bool KeysOn(Tenkey k)
	{
		foreach (string l in new[] { "upCountBtn", "downCountBtn" })
			foreach (TenkeyBtn b in GameTest.Get<List<TenkeyBtn>>(k, l))
				if (b.collider.enabled) return true;
		SpriteRenderer ok = GameTest.Get<SpriteRenderer>(k, "okBtn");
		return ok != null && ok.collider.enabled;
	}
}
