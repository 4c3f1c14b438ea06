// Stand-in for Unity's engine (UnityEngine): Renderer, SpriteRenderer, Sprite, Material, Light, Animation, ParticleSystem. Nothing is drawn; state is kept. Not Unity; just enough to run the game's own code.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		// A unit box at the object's world position, scaled by its world scale.
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class Sprite : Object { }

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class Light : Behaviour { }

	// Play makes isPlaying true for `length` seconds of game time.
	public sealed class Animation : Behaviour
	{
		public float length = 1f;
		public string lastPlayed { get; private set; }
		double end = -1;

		public bool Play() { return Play(""); }
		public bool Play(string animation)
		{
			lastPlayed = animation;
			end = EngineHost.now + length;
			return true;
		}
		public bool isPlaying { get { return EngineHost.now < end - 1e-6; } }
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
	}
}
