// Stand-in for Unity's engine (UnityEngine): Transform (hierarchy, local and world position). Not Unity; just enough to run the game's own code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// World position = parent's world position + local position scaled by the parent's world scale; rotation is kept but not composed.
	public class Transform : Component, IEnumerable
	{
		Transform mParent;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.Euler(0f, 0f, 0f);
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public Transform root { get { return (object)mParent == null ? this : mParent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// Among the children by name; "a/b" goes down a path.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if ((object)t == null) return null;
			}
			return t;
		}

		public Vector3 lossyScale
		{
			get { return (object)mParent == null ? localScale : Mul(mParent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return (object)mParent == null ? localPosition : mParent.position + Mul(mParent.lossyScale, localPosition); }
			set
			{
				if ((object)mParent == null) { localPosition = value; return; }
				Vector3 d = value - mParent.position, s = mParent.lossyScale;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		// worldPositionStays keeps the world position (the parent property does so, as in Unity); scale is not adjusted.
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, mParent)) return;
			Vector3 world = position;
			EngineHost.ChangeActive(gameObject, () =>
			{
				Detach();
				mParent = p;
				if ((object)p != null) p.children.Add(this);
			});
			if (worldPositionStays) position = world;
		}

		internal void Detach()
		{
			if ((object)mParent != null) mParent.children.Remove(this);
			mParent = null;
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
