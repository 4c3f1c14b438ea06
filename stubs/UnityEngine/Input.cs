// Stand-in for Unity's engine (UnityEngine): Input (mouse state set by EngineHost.Tap/Drag; no touches, no tilt). Not Unity; just enough to run the game's own code.
namespace UnityEngine
{
	public static class Input
	{
		internal static bool down, held, up;
		static readonly Touch[] none = new Touch[0];

		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		// A tap comes as the mouse (as in the editor), so there are never touches.
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return none; } }
		public static Touch GetTouch(int index) { return none[index]; }
		public static Vector3 acceleration { get { return Vector3.zero; } }

		internal static void Release() { down = held = up = false; }
	}
}
