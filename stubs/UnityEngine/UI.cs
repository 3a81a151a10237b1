// Stand-in for Unity's engine (UnityEngine.UI, UnityEngine.Events): UI components keep their values; Button.onClick is a real event.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		string value = "";
		public int fontSize;
		public string text
		{
			get { return value; }
			// Setting a new text writes a log line through Engine.Log, which the real GUIText does
			// not do.
			set { if (this.value == value) return; this.value = value; Engine.Log("GUIText " + name + ": " + value); }
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		string value = "";
		public int fontSize = 14;
		public string text
		{
			get { return value; }
			set
			{
				value = value ?? "";
				if (this.value == value) return;
				this.value = value;
				if (Engine.textChanged != null) Engine.textChanged(this);
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>
		/// Values are stored as given, unlike Unity, which clamps fillAmount to the range 0 to 1.
		/// </summary>
		public float fillAmount = 1;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class ScrollRect : Behaviour
	{
		/// <summary>
		/// Positions are only stored and read back; Unity computes them from the content bounds and
		/// moves the content when set.
		/// </summary>
		public Vector2 normalizedPosition;
		public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition.y = value; } }
		public float horizontalNormalizedPosition { get { return normalizedPosition.x; } set { normalizedPosition.x = value; } }
	}
}
