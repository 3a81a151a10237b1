// Stand-in for Unity's engine (UnityEngine): Input, fed by the host (Input.PressKey, Input.InjectTouch).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Menu
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static List<KeyCode> pendingKeys = new List<KeyCode>(), keys = new List<KeyCode>();
		static List<Touch> pendingTouches = new List<Touch>(), current = new List<Touch>();
		static Touch[] frameTouches = new Touch[0];

		// host: the key is down for the next frame
		public static void PressKey(KeyCode k) { pendingKeys.Add(k); }
		// host: a touch at this screen point, Began on the next frame and Ended on the one after
		public static void InjectTouch(Vector2 screenPoint)
		{
			int id = 0;
			while (current.Exists(t => t.fingerId == id) || pendingTouches.Exists(t => t.fingerId == id)) id++;
			pendingTouches.Add(new Touch { fingerId = id, position = screenPoint, phase = TouchPhase.Began });
		}

		internal static void NextFrame()
		{
			keys = pendingKeys;
			pendingKeys = new List<KeyCode>();
			List<Touch> now = new List<Touch>();
			foreach (Touch t in current) { Touch e = t; e.phase = TouchPhase.Ended; e.deltaPosition = Vector2.zero; now.Add(e); }
			foreach (Touch t in pendingTouches) now.Add(t);
			pendingTouches.Clear();
			frameTouches = now.ToArray();
			current = now.FindAll(t => t.phase == TouchPhase.Began);
		}

		internal static void Clear() { pendingKeys.Clear(); keys.Clear(); pendingTouches.Clear(); current.Clear(); frameTouches = new Touch[0]; }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }
	}
}
