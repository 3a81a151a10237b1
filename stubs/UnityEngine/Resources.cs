// Stand-in for Unity's engine (UnityEngine): Resources.Load gives blank placeholder prefabs, with the prefab data the game ships in Resources/*.tsv.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Load never gives null. An unknown path yields a blank placeholder prefab cached by path, and
	/// a non-component type yields a new empty instance named after the file, where Unity returns
	/// null when no asset is there.
	/// </summary>
	public static class Resources
	{
		internal static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

		public static Object Load(string path) { return Prefab(path); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object)) return Prefab(path);
			if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return Prefab(path).GetComponent(systemTypeInstance);
			Object asset = (Object)Activator.CreateInstance(systemTypeInstance);
			asset.name = Path.GetFileName(path);
			return asset;
		}

		static GameObject Prefab(string path)
		{
			GameObject go;
			if (cache.TryGetValue(path, out go)) return go;
			go = new GameObject(Path.GetFileName(path), false);
			go.prefab = go.placeholder = go.asset = true;
			cache[path] = go;
			int slash = path.LastIndexOf('/');
			if (slash < 0) return go;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path.Substring(0, slash) + ".tsv");
			if (!File.Exists(file)) return go;
			string[] lines = File.ReadAllLines(file);
			string[] head = lines[0].Split('\t');
			foreach (string line in lines)
			{
				string[] cells = line.Split('\t');
				if (cells[0] != go.name || line == lines[0]) continue;
				Component c = go.AddComponent(FindType(cells[1]));
				for (int i = 2; i < head.Length && i < cells.Length; i++)
				{
					FieldInfo f = c.GetType().GetField(head[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (f != null && cells[i] != "") f.SetValue(c, Parse(cells[i], f.FieldType));
				}
				break;
			}
			return go;
		}

		static object Parse(string s, Type t)
		{
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(string)) return s;
			return Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
		}

		static Dictionary<string, Type> types = new Dictionary<string, Type>();
		static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (Type t in all)
					if (t != null && (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t)) return types[name] = t;
			}
			throw new ArgumentException("No component type " + name);
		}
	}
}
