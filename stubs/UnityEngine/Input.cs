// Stand-in for Unity's engine: Input, Touch, TouchPhase (not the real engine). The host sets the state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static Touch[] touchList = new Touch[0];
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }

		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

		/// <summary>
		/// An unknown button name just gives false here, whereas Unity throws for a button that is
		/// not set up in its input manager.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }

		internal static void SetMouseButton(int button, bool value)
		{
			if (held[button] == value) return;
			held[button] = value;
			if (value) down[button] = true;
			else up[button] = true;
		}

		internal static void SetButton(string name, bool value)
		{
			if (!value) buttons.Remove(name);
			else if (buttons.Add(name)) buttonsDown.Add(name);
		}

		internal static void EndFrame()
		{
			System.Array.Clear(down, 0, 3);
			System.Array.Clear(up, 0, 3);
			buttonsDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			System.Array.Clear(held, 0, 3);
			buttons.Clear();
			mouse = Vector3.zero;
			touchList = new Touch[0];
		}
	}
}
