// Stand-in for NGUI (the UI widgets, input, anchors, event triggers, typewriter, event delegates): not the real library; keeps state so the game's code runs.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

// color and alpha are one value: alpha is color.a.
public class UIWidget : UIRect
{
	Color mColor = new Color(1f, 1f, 1f, 1f);
	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;

	// Snaps the widget onto whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D { get; set; }
}

public class UILabel : UIWidget
{
	public string text { get; set; } = "";
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	public int characterLimit;
	string mValue = "";
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (characterLimit > 0 && mValue.Length > characterLimit) mValue = mValue.Substring(0, characterLimit);
		}
	}
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset;
}

public class UICamera : MonoBehaviour { }

public class UIScrollView : MonoBehaviour { }

// Sits on the scroll view's first child (the grid of pages); CenterOn moves the scroll view so the page lands where the view started.
public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject { get; private set; }
	Vector3 origin;
	bool hasOrigin;

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		centeredObject = target.gameObject;
		Transform view = transform.parent;
		if (view == null) return;
		if (!hasOrigin) { origin = view.localPosition; hasOrigin = true; }
		Vector3 p = transform.localPosition + target.localPosition;
		view.localPosition = new Vector3(origin.x - p.x, origin.y - p.y, origin.z);
	}
}

[System.Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	MethodInfo Method()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return null;
		return EngineHost.FindMethod(target.GetType(), methodName, 0);
	}

	public bool isValid { get { return Method() != null; } }

	public bool Execute()
	{
		MethodInfo m = Method();
		if (m == null) { Debug.LogWarning("EventDelegate: no method " + methodName); return false; }
		m.Invoke(target, null);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null && list[i].isValid) list[i].Execute();
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Stand-in's own: a press of this button (what UICamera does on a tap). Ignored when the object is
	// inactive, the trigger disabled or its colliders all off; `current` is this while onClick runs.
	public bool Click()
	{
		if (!enabled || !gameObject.activeInHierarchy) return false;
		Collider c = collider;
		Collider2D c2 = collider2D;
		if ((c != null || c2 != null) && !(c != null && c.enabled) && !(c2 != null && c2.enabled)) return false;
		UIEventTrigger prev = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = prev; }
		return true;
	}
}

// On a UILabel's object: reveals the label's text at charsPerSecond from ResetToBeginning (and when enabled);
// when all is shown (or Finish is called) it stops and runs onFinished.
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float shown;
	public bool isActive { get; private set; }

	int Length()
	{
		UILabel l = GetComponent<UILabel>();
		return l != null && l.text != null ? l.text.Length : 0;
	}

	void OnEnable() { ResetToBeginning(); }

	public void ResetToBeginning() { shown = 0f; isActive = true; }

	void Update()
	{
		if (!isActive) return;
		shown += Time.deltaTime * charsPerSecond;
		if (shown >= Length()) Finish();
	}

	public void Finish()
	{
		if (!isActive) return;
		shown = Length();
		isActive = false;
		EventDelegate.Execute(onFinished);
	}
}
