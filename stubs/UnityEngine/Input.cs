// Stand-in for Unity's UnityEngine.Input: the keys and mouse buttons the host sets, read frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<string> pressed = new HashSet<string>();
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		internal static readonly bool[] buttonsSet = new bool[3];
		static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];

		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		/// <summary>
		/// A name that is no key gives false here, where Unity throws an ArgumentException.
		/// </summary>
		public static bool GetKey(string name) { return held.Contains(Normalize(name)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetKeyDown(string name) { return down.Contains(Normalize(name)); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(Name(key)); }
		public static bool GetKeyUp(string name) { return up.Contains(Normalize(name)); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }

		/// <summary>Unity's key name of a KeyCode: "a", "1", "escape", "space", "return".</summary>
		static string Name(KeyCode key)
		{
			return key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9 ? (key - KeyCode.Alpha0).ToString() : key.ToString().ToLowerInvariant();
		}

		static string Normalize(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			return n.Length == 6 && n.StartsWith("alpha") ? n.Substring(5) : n;
		}

		internal static void Press(string key) { pressed.Add(Normalize(key)); }

		internal static void BeginFrame()
		{
			down = new HashSet<string>(pressed);
			down.ExceptWith(held);
			up = held;
			up.ExceptWith(pressed);
			held = new HashSet<string>(pressed);
			pressed.Clear();
			for (int i = 0; i < buttons.Length; i++)
			{
				buttonsDown[i] = buttonsSet[i] && !buttons[i];
				buttonsUp[i] = !buttonsSet[i] && buttons[i];
				buttons[i] = buttonsSet[i];
			}
		}

		internal static void Reset()
		{
			pressed.Clear();
			held.Clear();
			down.Clear();
			up.Clear();
			for (int i = 0; i < buttons.Length; i++)
			{
				buttonsSet[i] = buttons[i] = buttonsDown[i] = buttonsUp[i] = false;
			}
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
	}
}
