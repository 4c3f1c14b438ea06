// Stand-in for Unity's engine (UnityEngine): Camera (orthographic world <-> screen mapping, Camera.main) and Screen. Not Unity; just enough to run the game's own code.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}

	// Orthographic, looking along +z: the camera's position is at the centre of its viewport rect (normalised, from the
	// bottom-left of the screen) and orthographicSize is half the rect's height in world units.
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera on an active object tagged "MainCamera" (or, failing that, named "Main Camera").
		public static Camera main
		{
			get
			{
				Camera named = null;
				foreach (Component c in EngineHost.components)
				{
					Camera cam = c as Camera;
					if ((object)cam == null || cam.destroyed || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
					if (cam.gameObject.tag == "MainCamera") return cam;
					if ((object)named == null && cam.name == "Main Camera") named = cam;
				}
				return named;
			}
		}

		float PixelsPerUnit { get { return rect.height * Screen.height / (2f * orthographicSize); } }
		float CentreX { get { return (rect.x + rect.width / 2f) * Screen.width; } }
		float CentreY { get { return (rect.y + rect.height / 2f) * Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = PixelsPerUnit;
			return new Vector3(CentreX + (position.x - c.x) * k, CentreY + (position.y - c.y) * k, position.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = PixelsPerUnit;
			return new Vector3(c.x + (position.x - CentreX) / k, c.y + (position.y - CentreY) / k, c.z + position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, 0f, 1f));
		}
	}
}
