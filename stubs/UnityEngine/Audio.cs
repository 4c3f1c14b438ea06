// Stand-in for Unity's engine (UnityEngine): AudioSource and AudioClip. Nothing is heard; play state is kept. Not Unity; just enough to run the game's own code.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	// isPlaying: from Play until Stop/Pause, and for a clip without loop until its length of game time has passed.
	public sealed class AudioSource : Behaviour
	{
		bool playing;
		double start;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get { return playing && clip != null && (loop || EngineHost.now < start + clip.length - 1e-6); } }

		public void Play() { playing = true; start = EngineHost.now; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}
}
