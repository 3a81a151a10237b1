// Stand-in for Unity's engine (UnityEngine): Transform and RectTransform (hierarchy, positions, scale, rotation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Positions ignore parent rotation. World position is the parent's position plus the local
	/// position scaled by the parent's lossy scale, unlike Unity, which also rotates it by the
	/// parent; a zero parent scale gives a local coordinate of 0.
	/// </summary>
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos, scale = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale); } }

		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.position + Vector3.Scale(parentT.lossyScale, localPos); }
			set
			{
				if (parentT == null) { localPos = value; return; }
				Vector3 s = parentT.lossyScale, d = value - parentT.position;
				localPos = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? rotation * translation : translation; }
		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT)) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = gameObject.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this);
			parentT = ReferenceEquals(p, null) || p.destroyed ? null : p;
			if (parentT != null) parentT.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
				scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (was != gameObject.activeInHierarchy) Engine.Refresh(gameObject);
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children) if (c.name == part && !c.destroyed) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 offsetMin, offsetMax;
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
	}
}
