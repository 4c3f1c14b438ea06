// Stand-in for Unity's engine (UnityEngine): MonoBehaviour (coroutines, Invoke by name), Coroutine, WaitForSeconds. Not Unity; just enough to run the game's own code.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Runs the first step at once; stops when the object is deactivated or destroyed (not when disabled).
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogWarning("Coroutine '" + methodName + "' not found on " + GetType().Name); return null; }
			return EngineHost.StartRoutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
		}

		public void StopCoroutine(string methodName) { EngineHost.StopRoutines(r => ReferenceEquals(r.owner, this) && r.name == methodName); }
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopRoutines(r => ReferenceEquals(r.owner, this) && ReferenceEquals(r.routine, routine)); }
		public void StopCoroutine(Coroutine routine) { EngineHost.StopRoutines(r => ReferenceEquals(r, routine)); }
		public void StopAllCoroutines() { EngineHost.StopRoutines(r => ReferenceEquals(r.owner, this)); }

		// Calls the named method (any access) after time seconds of game time.
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal int step = -1;
		internal double until;
		internal Coroutine wait;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}
}
