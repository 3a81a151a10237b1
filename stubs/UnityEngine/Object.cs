// Stand-in for Unity's engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, every new GameObject gets a RectTransform as its first component, not a plain
	/// Transform.
	/// </summary>
	public class Object
	{
		string objName;
		internal bool destroyed;
		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) { return Engine.Copy(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Copy(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Copy(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Copy(original, parent, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (!IsNull(go)) go.transform.root.gameObject.keep = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> l = new List<T>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is T && !c.destroyed) l.Add((T)(Object)c);
			return l.ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object { T[] a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }

		internal object Clone() { return MemberwiseClone(); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool self = true, keep, prefab, placeholder;
		internal bool asset;	// a Resources prefab or a copy of one: its fields' placeholders are prefabs, not children, as assets are in Unity
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			Transform t = new RectTransform();
			t.gameObject = this;
			components.Add(t);
			if (register) Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only compares the strings. Unity reports an error for a tag that is not defined, while
		/// here such a tag simply fails to match.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			self = value;
			if (was != activeInHierarchy) Engine.Refresh(this);
			if (value && Engine.activated != null) Engine.activated(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.Add(this, type, true, null, 0); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// Unity returns null for a missing component. A placeholder GameObject here instead
			// adds a new component of the asked concrete type and returns it, so it gives null
			// only for abstract or non-component types or once destroyed.
			if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !destroyed) return AddComponent(type);
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in components) if (c is T && !c.destroyed) l.Add((T)(object)c);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			if (all.Length > 0) return all[0];
			return placeholder ? GetComponent<T>() : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			Collect(this, l, includeInactive);
			return l.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> l, bool inactive)
		{
			if (!inactive && !go.activeInHierarchy && !go.prefab) return;
			foreach (Component c in go.components) if (c is T && !c.destroyed) l.Add((T)(object)c);
			foreach (Transform t in go.transform.children) Collect(t.gameObject, l, inactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components) if (c is T && !c.destroyed) return (T)(object)c;
			return placeholder ? GetComponent<T>() : default(T);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] p = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject go in Engine.objects)
					if (go.transform.parent == null && go.name == p[0] && go.activeInHierarchy)
					{
						Transform t = go.transform.Find(p[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Engine.objects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Engine.objects) if (go.tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, live;

		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		internal virtual bool IsEnabled { get { return true; } }
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { if (on == value) return; on = value; Engine.Wake(this); } }
		internal override bool IsEnabled { get { return on; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Engine.Timer> invokes = new List<Engine.Timer>();
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public void Invoke(string methodName, float time) { invokes.Add(new Engine.Timer { method = methodName, due = Time.time + time, rate = -1 }); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new Engine.Timer { method = methodName, due = Time.time + time, rate = repeatRate }); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking() { return invokes.Count > 0; }
		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { routine = routine, owner = this };
			coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			Coroutine co = StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new object[] { value }));
			co.method = methodName;
			return co;
		}
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.routine == routine) Engine.Stop(c); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.Stop(routine); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.method == methodName) Engine.Stop(c); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) Engine.Stop(c); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string method;
		internal float resumeAt;
		internal Coroutine waitFor;
		internal bool done;
		internal int stepped = -1;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
