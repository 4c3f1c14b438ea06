// Stand-in for Unity's engine (UnityEngine): colliders, Physics.Raycast and Physics2D.OverlapPoint (they hit the object EngineHost.Tap points at). Not Unity; just enough to run the game's own code.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D { }

	// No geometry: the ray is not traced. During EngineHost.Tap the tapped object is hit when it is active and its collider enabled.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			GameObject g = EngineHost.pointed;
			Collider c = g != null && g.activeInHierarchy ? g.collider : null;
			if (c == null || !c.enabled) return false;
			hitInfo.collider = c;
			hitInfo.transform = g.transform;
			hitInfo.point = g.transform.position;
			return true;
		}
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			GameObject g = EngineHost.pointed;
			Collider2D c = g != null && g.activeInHierarchy ? g.collider2D : null;
			return c != null && c.enabled ? c : null;
		}
	}
}
