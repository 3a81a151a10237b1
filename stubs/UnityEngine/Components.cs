// Stand-in for Unity's engine (UnityEngine): Camera, 2D colliders, renderers, Animator, audio and asset types (values kept, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
						foreach (Component c in go.components) if (c is Camera && ((Camera)c).enabled) return (Camera)c;
				// With no enabled camera tagged MainCamera this stub makes one at z -10; Unity
				// returns null instead.
				GameObject cam = new GameObject("Main Camera");
				cam.tag = "MainCamera";
				cam.transform.position = new Vector3(0, 0, -10);
				return cam.AddComponent<Camera>();
			}
		}

		float Unit { get { return 2 * orthographicSize / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		internal virtual Vector2 Size { get { return Vector2.one; } }
		/// <summary>
		/// Ignores rotation, testing an axis-aligned box, unlike Unity's collider.
		/// </summary>
		public bool OverlapPoint(Vector2 point)
		{
			Vector3 s = transform.lossyScale, c = transform.position;
			Vector2 half = new Vector2(Mathf.Abs(Size.x * s.x) / 2, Mathf.Abs(Size.y * s.y) / 2);
			Vector2 centre = new Vector2(c.x + offset.x * s.x, c.y + offset.y * s.y);
			return Mathf.Abs(point.x - centre.x) <= half.x && Mathf.Abs(point.y - centre.y) <= half.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 Size { get { return size; } }
	}

	public struct LayerMask
	{
		static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName)
		{
			// An unknown layer name is appended and given a new index here; Unity returns -1.
			if (!names.Contains(layerName)) names.Add(layerName);
			return names.IndexOf(layerName);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer
	{
		public void Clear() { }
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		internal Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetTrigger(string name) { values[name] = true; }
		public void SetBool(string name, bool value) { values[name] = value; }
		public void SetInteger(string name, int value) { values[name] = value; }
	}

	public class AudioClip : Object { }
	public class Sprite : Object { }
}
