// Stand-in for Unity's engine (UnityEngine): EngineHost (the stand-in's own frame driver for hosts and tests: life cycle, coroutines, invokes, destroy, scene loading) and Time. Not Unity; just enough to run the game's own code.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// deltaTime is always EngineHost.FrameTime here, and Time.time moves forward by that step
		/// each frame; in Unity both follow the real time that frames take.
		/// </summary>
		public static float deltaTime { get; internal set; } = 1f / 30f;
	}

	public static class EngineHost
	{
		public static float FrameTime = 1f / 30f;
		public static string[] BuildScenes;
		public static System.Action<string> SceneBuilder;
		public static string LastLoadRequest;
		public static List<string> OpenedURLs = new List<string>();
		// Exceptions thrown by the game's messages, coroutines and invokes: logged and kept here, and the frame goes on (as in Unity).
		public static List<System.Exception> Errors = new List<System.Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Timed> invokes = new List<Timed>(), destroys = new List<Timed>();
		static readonly Dictionary<(System.Type, string, int), MethodInfo> methods = new Dictionary<(System.Type, string, int), MethodInfo>();
		internal static int building, frame;
		internal static double now;
		internal static GameObject pointed;
		static bool inFrame;
		static string pendingLoad;
		const double Eps = 1e-5;

		class Timed { public Object target; public string method; public double at; }

		// Live objects in creation order, inactive ones included.
		public static List<GameObject> Objects { get { return objects.FindAll(g => !g.destroyed); } }

		public static GameObject FindAny(string name) { return objects.Find(g => !g.destroyed && g.name == name); }

		// Makes objects as a scene load does: Awake/OnEnable of everything made inside run after build returns, in creation order.
		public static void Build(System.Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building > 0) return;
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.comps.ToArray())
					if (!c.destroyed && !c.awoken && g.activeInHierarchy) Wake(c);
			if (!inFrame) EndOfFrame();
		}

		public static void Reset(string sceneName)
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			foreach (Coroutine r in routines) r.done = true;
			objects.Clear(); components.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear();
			now = 0; frame = 0; building = 0; inFrame = false; pendingLoad = null; pointed = null;
			Time.time = 0f; Time.deltaTime = FrameTime;
			Input.Release(); Input.mousePosition = Vector3.zero;
			LastLoadRequest = null; OpenedURLs.Clear(); Errors.Clear();
			SetLevel(sceneName);
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(null, null); }

		public static void RunSeconds(float seconds)
		{
			double end = now + seconds;
			while (now < end - Eps) Frame(null, null);
		}

		// One frame with the mouse pressed on go (at its screen point through Camera.main): Physics.Raycast/Physics2D.OverlapPoint
		// hit it when it is active with an enabled collider; then it gets OnMouseDown before the Updates and OnMouseUp after LateUpdate.
		public static void Tap(GameObject go)
		{
			Camera cam = Camera.main;
			Input.mousePosition = cam != null ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			Input.down = Input.held = Input.up = true;
			pointed = go;
			try { Frame(go, null); }
			finally { pointed = null; Input.Release(); }
		}

		public static void Drag(GameObject go, Vector3 screenPos)
		{
			Input.mousePosition = screenPos;
			Input.held = true;
			try { Frame(null, go); }
			finally { Input.Release(); }
		}

		static bool Hittable(GameObject g)
		{
			if (g == null || !g.activeInHierarchy) return false;
			Collider c = g.collider;
			Collider2D c2 = g.collider2D;
			return (c != null && c.enabled) || (c2 != null && c2.enabled);
		}

		static bool Live(Component c) { return !c.destroyed && c.IsEnabled && c.go.activeInHierarchy; }

		static void Frame(GameObject down, GameObject drag)
		{
			inFrame = true;
			frame++;
			now += FrameTime;
			Time.time = (float)now;
			Time.deltaTime = FrameTime;
			try
			{
				// A Tap sends OnMouseDown and OnMouseUp in the same frame. Unity sends each one as
				// the real button goes down and comes up. OnMouseEnter, OnMouseOver, OnMouseExit
				// and OnMouseUpAsButton are never sent here.
				if (Hittable(down)) Broadcast(down, "OnMouseDown");
				if (drag != null && drag.activeInHierarchy) Broadcast(drag, "OnMouseDrag");
				foreach (Component c in components.ToArray())
					if (Live(c) && c.awoken && !c.started)
					{
						c.started = true;
						if (Message(c, "Start") is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
					}
				foreach (Component c in components.ToArray()) if (c.started && Live(c)) Message(c, "Update");
				foreach (Timed t in invokes.ToArray())
					if (t.at <= now + Eps)
					{
						invokes.Remove(t);
						Component c = (Component)t.target;
						if (c != null && c.go.activeInHierarchy) CallByName(c, t.method, null);
					}
				foreach (Coroutine r in routines.ToArray())
					if (!r.done && r.step != frame && (r.wait != null ? r.wait.done : r.until <= now + Eps)) Step(r);
				routines.RemoveAll(r => r.done);
				foreach (Component c in components.ToArray()) if (c.started && Live(c)) Message(c, "LateUpdate");
				if (Hittable(down)) Broadcast(down, "OnMouseUp");
			}
			finally { inFrame = false; }
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach (Timed t in destroys.ToArray())
				if (t.at <= now + Eps) { destroys.Remove(t); DestroyNow(t.target); }
			Sweep();
			if (pendingLoad != null) Load();
		}

		static void Sweep()
		{
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		static void Broadcast(GameObject g, string message)
		{
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour && Live(c)) Message(c, message);
		}

		// ---- life cycle ----

		internal static void Wake(Component c)
		{
			c.awoken = true;
			Message(c, "Awake");
			if (!c.destroyed && c.IsEnabled && c.go.activeInHierarchy) Message(c, "OnEnable");
		}

		// Runs change (activation or reparenting) and sends Awake/OnEnable or OnDisable to the objects whose activeInHierarchy it flips.
		internal static void ChangeActive(GameObject root, System.Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root.transform, tree);
			bool[] before = tree.ConvertAll(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject g = tree[i];
				bool after = g.activeInHierarchy;
				if (after == before[i] || g.destroyed) continue;
				foreach (Component c in g.comps.ToArray())
				{
					if (c.destroyed || g.activeInHierarchy != after) continue;
					if (after)
					{
						if (building > 0) continue;
						if (!c.awoken) Wake(c);
						else if (c.IsEnabled) Message(c, "OnEnable");
					}
					else
					{
						if (c.awoken && c.IsEnabled) Message(c, "OnDisable");
						StopOwner(c);
					}
				}
			}
		}

		static void Collect(Transform t, List<GameObject> l)
		{
			l.Add(t.gameObject);
			foreach (Transform ch in t) Collect(ch, l);
		}

		internal static void QueueDestroy(Object o, float delay)
		{
			// Between frames and outside Build, the object is destroyed at once. In Unity, Destroy
			// always waits until after the current Update loop.
			if (delay <= 0f && !inFrame && building == 0) { DestroyNow(o); Sweep(); }
			else destroys.Add(new Timed { target = o, at = now + delay });
		}

		static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject g)
			{
				bool active = g.activeInHierarchy;
				foreach (Transform ch in g.transform) DestroyNow(ch.gameObject);
				foreach (Component c in g.comps.ToArray()) Kill(c, active);
				g.transform.Detach();
				g.destroyed = true;
			}
			else if (o is Transform) Debug.LogWarning("Can't destroy Transform component of " + o.name);
			else if (o is Component c) { Kill(c, c.go.activeInHierarchy); c.go.comps.Remove(c); }
			else o.destroyed = true;
		}

		static void Kill(Component c, bool active)
		{
			if (active && c.awoken && c.IsEnabled) Message(c, "OnDisable");
			if (c.awoken) Message(c, "OnDestroy");
			c.destroyed = true;
			StopOwner(c);
		}

		static void StopOwner(Component c)
		{
			StopRoutines(r => ReferenceEquals(r.owner, c));
			invokes.RemoveAll(t => ReferenceEquals(t.target, c));
		}

		// ---- scenes ----

		static void SetLevel(string name)
		{
			Application.loadedLevelName = name;
			Application.loadedLevel = BuildScenes == null ? -1 : System.Array.IndexOf(BuildScenes, name);
		}

		// Application.LoadLevel: done at the end of the frame (at once between frames); a name outside BuildScenes (when set) is refused, as Unity does.
		internal static void RequestLoad(string name)
		{
			LastLoadRequest = name;
			if (BuildScenes != null && System.Array.IndexOf(BuildScenes, name) < 0)
			{
				Debug.LogWarning("Level '" + name + "' couldn't be loaded because it is not in EngineHost.BuildScenes");
				return;
			}
			pendingLoad = name;
			if (!inFrame && building == 0) Load();
		}

		static void Load()
		{
			string name = pendingLoad;
			pendingLoad = null;
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && (object)g.transform.parent == null && !g.keep) DestroyNow(g);
			Sweep();
			SetLevel(name);
			LastLoadRequest = name;
			Build(() => { if (SceneBuilder != null) SceneBuilder(name); });
		}

		// ---- messages by name ----

		// A method of that name and parameter count, any access, declared in the type or a base type (cached per type).
		internal static MethodInfo FindMethod(System.Type t, string name, int args)
		{
			var key = (t, name, args);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (System.Type b = t; b != null && m == null; b = b.BaseType)
				foreach (MethodInfo x in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == args) { m = x; break; }
			methods[key] = m;
			return m;
		}

		internal static object Message(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			return m == null ? null : Call(m, c, null);
		}

		internal static bool CallByName(Component c, string name, object value)
		{
			MethodInfo m = value != null ? FindMethod(c.GetType(), name, 1) : null;
			object[] args = m != null ? new[] { value } : null;
			if (m == null) m = FindMethod(c.GetType(), name, 0);
			if (m == null) return false;
			Call(m, c, args);
			return true;
		}

		static object Call(MethodInfo m, Component c, object[] args)
		{
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Report(e.InnerException, c.GetType().Name + "." + m.Name); return null; }
		}

		static void Report(System.Exception e, string where)
		{
			Errors.Add(e);
			System.Console.Error.WriteLine("Exception in " + where + ": " + e);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new Timed { target = owner, method = method, at = now + time });
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (owner == null || !owner.go.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + ((object)owner == null ? "" : owner.go.name) + "' is inactive!");
				return null;
			}
			Coroutine r = new Coroutine { owner = owner, routine = routine, name = name };
			routines.Add(r);
			Step(r);
			return r;
		}

		internal static void StopRoutines(System.Predicate<Coroutine> match)
		{
			foreach (Coroutine r in routines) if (match(r)) r.done = true;
		}

		// yield null or any other value: next frame; WaitForSeconds: that much game time; a Coroutine (or an IEnumerator,
		// started as one on the same owner): until it ends. A finishing coroutine resumes its waiters at once.
		static void Step(Coroutine r)
		{
			r.step = frame;
			bool more;
			try { more = r.routine.MoveNext(); }
			catch (System.Exception e) { Report(e, "coroutine " + r.owner.GetType().Name + "." + (r.name ?? r.routine.GetType().Name)); more = false; }
			if (r.done) return;
			if (!more)
			{
				r.done = true;
				foreach (Coroutine w in routines.ToArray()) if (!w.done && w.wait == r) Step(w);
				return;
			}
			object y = r.routine.Current;
			r.wait = null;
			r.until = 0;
			// Any other yielded object waits just one frame here, where Unity gives its other
			// yield instructions their own timing.
			if (y is WaitForSeconds s) r.until = now + s.Seconds;
			else if (y is Coroutine k) r.wait = k;
			else if (y is IEnumerator e) r.wait = r.owner.StartCoroutine(e);
		}
	}
}
