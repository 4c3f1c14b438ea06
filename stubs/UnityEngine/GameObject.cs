// Stand-in for Unity's engine (UnityEngine): GameObject (components, activation, Find, SendMessage). Not Unity; just enough to run the game's own code.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool keep;
		bool mActive = true;

		/// <summary>
		/// Any string is accepted as a tag here. Unity throws when a tag is set that is not defined
		/// in its tag manager.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			EngineHost.objects.Add(this);
			transform = new Transform();
			Attach(transform);
		}

		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy
		{
			get { return mActive && !destroyed && ((object)transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (mActive == value || destroyed) return;
			EngineHost.ChangeActive(this, () => mActive = value);
		}

		void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			EngineHost.components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// [RequireComponent] types are added first when missing. On an active object Awake and OnEnable run at once.
		public Component AddComponent(System.Type type)
		{
			for (System.Type b = type; b != null; b = b.BaseType)
				foreach (CustomAttributeData a in b.GetCustomAttributesData())
					if (a.AttributeType.Name == "RequireComponent")
						foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
							if (arg.Value is System.Type rt && GetComponent(rt) == null) AddComponent(rt);
			Component c = (Component)System.Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy && EngineHost.building == 0) EngineHost.Wake(c);
			return c;
		}

		public Component GetComponent(System.Type type)
		{
			foreach (Component c in comps)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component
		{
			List<T> l = new List<T>();
			foreach (Component c in comps) if (!c.destroyed && c is T) l.Add((T)c);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> l = new List<T>();
			Collect(transform, includeInactive, l);
			return l.ToArray();
		}

		static void Collect<T>(Transform t, bool inactive, List<T> l) where T : Component
		{
			if (!inactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.comps) if (!c.destroyed && c is T) l.Add((T)c);
			foreach (Transform ch in t) Collect(ch, inactive, l);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// Calls the named method (any access) on every MonoBehaviour here, enabled or not.
		public void SendMessage(string methodName, object value = null)
		{
			bool any = false;
			foreach (Component c in comps.ToArray())
				if (!c.destroyed && c is MonoBehaviour && EngineHost.CallByName(c, methodName, value)) any = true;
			// A missing receiver only logs a warning here. Unity's default SendMessage logs an
			// error.
			if (!any) Debug.LogWarning("SendMessage " + methodName + " has no receiver on " + name);
		}

		// Active objects only, as in Unity; EngineHost.FindAny also sees inactive ones.
		public static GameObject Find(string name)
		{
			// Only the whole name is compared. A path such as "Parent/Child", which Unity's Find
			// follows down the hierarchy, matches here only an object with exactly that name.
			foreach (GameObject g in EngineHost.objects)
				if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}
}
