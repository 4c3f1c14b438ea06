// Stand-in for Unity's engine (UnityEngine): Component (with the Unity 4 shortcuts) and Behaviour (enabled, OnEnable/OnDisable). Not Unity; just enough to run the game's own code.
namespace UnityEngine
{
	/// <summary>
	/// Component forwards its name, transform and Unity 4 shortcut properties to its GameObject;
	/// Behaviour's enabled setter sends OnEnable or OnDisable only once awoken, undestroyed and
	/// active in hierarchy.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Collider2D collider2D { get { return go.collider2D; } }
		public Animation animation { get { return go.animation; } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }

		public Component GetComponent(System.Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

		internal virtual bool IsEnabled { get { return true; } }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (!destroyed && awoken && go.activeInHierarchy) EngineHost.Message(this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal override bool IsEnabled { get { return mEnabled; } }
	}
}
