// Stand-in for Unity's engine (UnityEngine): the host API (Engine, SceneSpec), the frame loop, scenes, serialized fields, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
	public class SceneSpec
	{
		public Type[] roots;
	}

	public static class Engine
	{
		public static Dictionary<string, SceneSpec> scenes = new Dictionary<string, SceneSpec>();
		public static Dictionary<string, Type> fieldCarries = new Dictionary<string, Type>();
		public static Dictionary<string, int> arrayLengths = new Dictionary<string, int>();
		public static Dictionary<string, string> places = new Dictionary<string, string>();
		public static bool quitRequested;
		public static Action<string> log;
		public static Action<string> sceneLoaded;
		public static Action<Text> textChanged;
		public static Action<GameObject> activated;

		internal class Timer { public string method; public float due, rate; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static string activeScene = "", pendingScene;
		internal static int frame;
		static int deferring;
		static List<Component> awakeQueue = new List<Component>();
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		public static void Frame(float deltaTime)
		{
			if (pendingScene != null) LoadPending();
			frame++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components) if (c is MonoBehaviour) all.Add((MonoBehaviour)c);
			// Only Start, Update, Invoke timers, coroutines and LateUpdate run in a frame;
			// FixedUpdate and Unity's other loop messages are never called.
			foreach (MonoBehaviour b in all) if (b.live && !b.destroyed && !b.started && !Ending(b)) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in all) if (b.live && !b.destroyed && b.started) Call(b, "Update");
			foreach (MonoBehaviour b in all) if (!b.destroyed && b.go.activeInHierarchy) RunTimers(b);
			foreach (MonoBehaviour b in all) if (b.live && !b.destroyed && b.started) Call(b, "LateUpdate");
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			if (pendingScene != null) LoadPending();
		}

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			destroyQueue.Clear();
			awakeQueue.Clear();
			deferring = 0;
			pendingScene = null;
			activeScene = "";
			frame = 0;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			quitRequested = false;
			Input.Clear();
			Resources.cache.Clear();
		}

		// Unity never starts what Destroy has ended: a pending Destroy of the component or of its object or a parent
		static bool Ending(Component c)
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue)
			{
				if (d.Value > Time.time) continue;
				if (ReferenceEquals(d.Key, c)) return true;
				for (Transform t = c.transform; t != null; t = t.parent)
					if (ReferenceEquals(d.Key, t.gameObject)) return true;
			}
			return false;
		}

		internal static void Log(string s)
		{
			if (log != null) log(s);
		}

		// --- life cycle ---

		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			var key = (t, name, args);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type b = t; b != null && m == null && b.Assembly != typeof(Engine).Assembly; b = b.BaseType)
				foreach (MethodInfo mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == args) { m = mi; break; }
			methods[key] = m;
			return m;
		}

		internal static object Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			if (m == null) return null;
			try { return m.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}

		internal static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (deferring > 0) { if (!awakeQueue.Contains(c)) awakeQueue.Add(c); return; }
			if (!c.awoken && c.go.activeInHierarchy) { c.awoken = true; Call(c, "Awake"); }
			bool active = c.go.activeInHierarchy;
			bool live = c.awoken && active && c.IsEnabled && !c.destroyed;
			if (live == c.live) return;
			c.live = live;
			if (!live && !active && c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
			Call(c, live ? "OnEnable" : "OnDisable");
		}

		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Wake(c);
			foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
		}

		static void Defer() { deferring++; }
		static void Flush()
		{
			if (--deferring > 0) return;
			while (awakeQueue.Count > 0)
			{
				Component c = awakeQueue[0];
				awakeQueue.RemoveAt(0);
				Wake(c);
			}
		}

		static void RunTimers(MonoBehaviour b)
		{
			foreach (Timer t in b.invokes.ToArray())
			{
				if (t.due > Time.time || !b.invokes.Contains(t)) continue;
				if (t.rate < 0) b.invokes.Remove(t); else t.due += t.rate;
				MethodInfo m = FindMethod(b.GetType(), t.method, 0);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + t.method + " couldn't be called."); continue; }
				Call(b, t.method);
				if (b.destroyed || !b.go.activeInHierarchy) return;
			}
			foreach (Coroutine co in b.coroutines.ToArray())
				if (!co.done && co.stepped != frame && (co.waitFor == null || co.waitFor.done) && Time.time >= co.resumeAt) Step(co);
		}

		internal static void Step(Coroutine co)
		{
			co.stepped = frame;
			co.waitFor = null;
			co.resumeAt = 0;
			bool more = false;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); }
			if (!more) { Stop(co); return; }
			object y = co.routine.Current;
			if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is Coroutine) co.waitFor = (Coroutine)y;
			else if (y is IEnumerator) co.waitFor = co.owner.StartCoroutine((IEnumerator)y);
		}

		internal static void Stop(Coroutine co)
		{
			co.done = true;
			co.owner.coroutines.Remove(co);
		}

		// --- components and serialized fields ---

		internal static Component Add(GameObject go, Type type, bool fill, List<Type> chain, int depth)
		{
			if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type);
			c.go = go;
			go.components.Add(c);
			Defer();
			awakeQueue.Add(c);
			if (fill) Fill(c, chain ?? new List<Type> { type }, depth);
			Flush();
			return c;
		}

		static void Fill(Component c, List<Type> chain, int depth)
		{
			// the objects the scene places under this one beside its fields' (a window's back button), made first
			string type = c.GetType().Name + ".";
			foreach (string key in places.Keys)
				if (key.StartsWith(type) && c.GetType().GetField(key.Substring(type.Length)) == null)
					Placeholder(c, key.Substring(type.Length), typeof(GameObject), key, chain, depth);
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type ft = f.FieldType;
				object old = f.GetValue(c);
				bool objects = ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType());
				// A public reference left null, or an object array with a null slot, is filled
				// with a placeholder or, for a component type not in fieldCarries, a matching root
				// object's component; Unity instead keeps what the scene saved, null included.
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || old != null && !(objects && Array.IndexOf((Array)old, null) >= 0)) continue;
				string key = f.DeclaringType.Name + "." + f.Name;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				else if (ft.IsArray && ft.GetArrayRank() == 1)
				{
					// an array the scene would have filled: its length from the table, else the one the code's initializer gives
					int n;
					if (!arrayLengths.TryGetValue(key, out n)) n = old == null ? 0 : ((Array)old).Length;
					Type et = ft.GetElementType();
					Array a = Array.CreateInstance(et, n);
					if (old != null) Array.Copy((Array)old, a, Math.Min(n, ((Array)old).Length));
					if (objects)
						for (int i = 0; i < n; i++) if (a.GetValue(i) == null) a.SetValue(Placeholder(c, f.Name + i, et, key, chain, depth), i);
					f.SetValue(c, a);
				}
				else if (typeof(Object).IsAssignableFrom(ft))
				{
					object v = typeof(Component).IsAssignableFrom(ft) && !typeof(Transform).IsAssignableFrom(ft) && !fieldCarries.ContainsKey(key) ? SceneObject(ft) : null;
					f.SetValue(c, v ?? Placeholder(c, f.Name, ft, key, chain, depth));
				}
			}
		}

		static Component SceneObject(Type t)
		{
			foreach (GameObject go in objects)
				if (go.transform.parent == null && !go.destroyed)
					foreach (Component c in go.components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		static object Placeholder(Component owner, string name, Type type, string key, List<Type> chain, int depth)
		{
			if (type.IsAbstract) return null;
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				Object asset = (Object)Activator.CreateInstance(type);
				asset.name = name;
				return asset;
			}
			bool fromAsset = owner.go.asset;
			GameObject go = new GameObject(name, !owner.go.prefab && !fromAsset);
			go.prefab = owner.go.prefab || fromAsset;
			go.placeholder = true;
			go.asset = fromAsset;
			if (!fromAsset) go.transform.SetParent(Parent(owner.transform, key), false);
			Type carry;
			if (!fieldCarries.TryGetValue(key, out carry)) carry = type == typeof(GameObject) ? null : type;
			Component c = null;
			if (carry != null && !carry.IsAbstract)
			{
				bool recurse = depth < 4 && !chain.Contains(carry);
				c = Add(go, carry, recurse, recurse ? new List<Type>(chain) { carry } : null, depth + 1);
			}
			if (type == typeof(GameObject)) return go;
			return c != null && type.IsInstanceOfType(c) ? c : go.GetComponent(type);
		}

		// where the scene table places the object of that field (its parents made as blank placeholders where missing), else straight under its owner
		static Transform Parent(Transform t, string key)
		{
			string path;
			if (places.TryGetValue(key, out path))
				foreach (string n in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
				{
					Transform found = t.Find(n);
					if (found == null)
					{
						// made as Placeholder makes a field's object: a prefab's child is a prefab too, not a scene object
						GameObject go = new GameObject(n, !t.gameObject.prefab);
						go.prefab = t.gameObject.prefab;
						go.placeholder = true;
						go.transform.SetParent(t, false);
						found = go.transform;
					}
					t = found;
				}
			return t;
		}

		// --- scenes ---

		internal static void LoadPending()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.keep) DestroyNow(go);
			activeScene = name;
			SceneSpec spec;
			if (!scenes.TryGetValue(name, out spec)) { Debug.LogError("Scene '" + name + "' is not in the scene table"); return; }
			Defer();
			List<Component> roots = new List<Component>();
			// Each scene is rebuilt from its root types, each on a new object named after its
			// type, instead of being loaded from saved scene data as in Unity.
			foreach (Type t in spec.roots) roots.Add(Add(new GameObject(t.Name), t, false, null, 0));
			foreach (Component c in roots) Fill(c, new List<Type> { c.GetType() }, 0);
			Flush();
			if (sceneLoaded != null) sceneLoaded(name);
		}

		// --- Destroy and Instantiate ---

		internal static void DestroyNow(Object o)
		{
			// OnDisable is called here but OnDestroy never is, whereas Unity sends OnDestroy to
			// each destroyed component that had awoken.
			if (ReferenceEquals(o, null) || o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) { go.self = false; Refresh(go); }
				Kill(go);
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				return;
			}
			Component c = o as Component;
			// Destroying a Transform is ignored silently; Unity refuses it with an error.
			if (c is Transform) return;
			if (c != null)
			{
				c.destroyed = true;
				if (c.live) { c.live = false; Call(c, "OnDisable"); }
				c.go.components.Remove(c);
			}
			o.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
			foreach (Component c in go.components) { c.destroyed = true; if (c is MonoBehaviour) { ((MonoBehaviour)c).invokes.Clear(); ((MonoBehaviour)c).coroutines.Clear(); } }
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static Object Copy(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			Defer();
			GameObject copy = CopyTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (object v in map.Values) if (v is Component) Remap((Component)v, map);
			if (parent != null) copy.transform.SetParent(parent, false);
			if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
			Flush();
			return original is GameObject ? (Object)copy : (Object)map[original];
		}

		// as Unity's serialization copies them: the public fields of the game's own components; their other fields start as a new one's do
		static Component CloneFields(Component c)
		{
			Component n = (Component)c.Clone();
			Type type = c.GetType();
			if (type.Assembly == typeof(Component).Assembly) return n;
			object fresh = Activator.CreateInstance(type, true);
			for (Type t = type; t.Assembly != typeof(Component).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (!f.IsPublic || f.IsNotSerialized) f.SetValue(n, f.GetValue(fresh));
			return n;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, true);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go.self = src.self;
			go.placeholder = src.placeholder;
			go.asset = src.asset;
			go.components.Clear();
			foreach (Component c in src.components)
			{
				Component n = CloneFields(c);
				n.go = go;
				n.awoken = n.live = false;
				if (n is Transform) { ((Transform)n).parentT = null; ((Transform)n).children = new List<Transform>(); }
				if (n is MonoBehaviour) { MonoBehaviour m = (MonoBehaviour)n; m.started = false; m.invokes = new List<Timer>(); m.coroutines = new List<Coroutine>(); }
				go.components.Add(n);
				map[c] = n;
				if (!(n is Transform)) awakeQueue.Add(n);
			}
			foreach (Transform t in src.transform.children)
			{
				GameObject child = CopyTree(t.gameObject, map);
				child.transform.parentT = go.transform;
				go.transform.children.Add(child.transform);
			}
			return go;
		}

		static void Remap(Component c, Dictionary<object, object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.DeclaringType == typeof(Transform) || f.DeclaringType == typeof(MonoBehaviour)) continue;
					object v = f.GetValue(c), n;
					if (v == null) continue;
					if (v is Object && map.TryGetValue(v, out n)) f.SetValue(c, n);
					else if (v is Array && ((Array)v).Rank == 1)
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) if (a.GetValue(i) != null && map.TryGetValue(a.GetValue(i), out n)) a.SetValue(n, i);
						f.SetValue(c, a);
					}
					else if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						IList l = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in (IList)v) l.Add(e != null && map.TryGetValue(e, out n) ? n : e);
						f.SetValue(c, l);
					}
				}
		}
	}

	public static class Time
	{
		/// <summary>
		/// Writable fields the frame loop advances; in Unity time and deltaTime are read-only.
		/// </summary>
		public static float deltaTime, time, timeScale = 1;
	}

	public static class Debug
	{
		/// <summary>
		/// With no Engine.log handler the message is dropped; Unity writes it to its log.
		/// </summary>
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Warnings and errors become plain log lines, without the separate log type Unity gives
		/// them.
		/// </summary>
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); }
		public static void LogException(Exception e)
		{
			string s = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			if (Engine.log != null) Engine.log(s); else Console.Error.WriteLine(s);
		}
	}

	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer, WindowsEditor, OSXEditor, LinuxEditor }

	public static class Application
	{
		/// <summary>
		/// Fixed at Android; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		/// <summary>
		/// The program's base folder, where Unity gives a per-user writable data folder.
		/// </summary>
		public static string persistentDataPath { get { return AppContext.BaseDirectory; } }
		/// <summary>
		/// Only sets a flag for the host to read; Unity's closes the player.
		/// </summary>
		public static void Quit() { Engine.quitRequested = true; }
		public static void CancelQuit() { }
		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Engine.Log("OpenURL " + url); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1280 by 720 screen that code may overwrite; Unity's are read-only and track the
		/// real display.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		/// <summary>
		/// Logs and returns true at once, showing nothing; Unity plays the video full screen on
		/// handheld devices.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Engine.Log("PlayFullScreenMovie " + path);
			return true;
		}
	}
}
