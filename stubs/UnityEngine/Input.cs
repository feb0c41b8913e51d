// Stands in for Unity's Input: the mouse position, keys and mouse buttons held, set by the host and tests.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Space = 32
	}

	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<int> buttons = new HashSet<int>();

		public static Vector3 mousePosition { get; set; }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		public static bool GetMouseButton(int button) { return buttons.Contains(button); }

		/// <summary>Host and tests: hold or release a key.</summary>
		public static void SetKey(KeyCode key, bool held)
		{
			if (held) keys.Add(key); else keys.Remove(key);
		}

		/// <summary>Host and tests: hold or release a mouse button.</summary>
		public static void SetMouseButton(int button, bool held)
		{
			if (held) buttons.Add(button); else buttons.Remove(button);
		}

		internal static void Reset()
		{
			keys.Clear();
			buttons.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
