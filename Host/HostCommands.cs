using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	/// <summary>The typed commands of the host: each runs frames or acts as the player would.</summary>
	public class HostCommands
	{
		readonly TextWriter output;
		readonly Dictionary<UIJoystick, Vector2> held = new Dictionary<UIJoystick, Vector2>();
		public HostCommands(TextWriter output) { this.output = output; }

		/// <summary>Runs one command line; false when the host should stop.</summary>
		public bool Run(string line)
		{
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			switch (words[0])
			{
				case "frames": Frames(int.Parse(words[1])); break;
				case "seconds": Frames(Mathf.CeilToInt(Number(words[1]) / Engine.FrameTime - 0.001f)); break;
				case "click": Click(words[1]); break;
				case "move": Stick("MoveJoystick", new Vector2(Number(words[1]), Number(words[2]))); break;
				case "aim": Stick("AimJoystick", new Vector2(Number(words[1]), Number(words[2]))); break;
				case "release": Release(words[1] == "aim" ? "AimJoystick" : "MoveJoystick"); break;
				case "app-pause": Engine.Broadcast("OnApplicationPause", true); break;
				case "app-resume": Engine.Broadcast("OnApplicationPause", false); break;
				case "screen": HostScreen.Print(output); break;
				case "quit": return false;
				default: output.WriteLine($"unknown command: {words[0]}"); break;
			}
			return true;
		}

		/// <summary>Runs frames; the finger stays on a held stick, so one that let go (its group hidden and shown again) is taken again.</summary>
		void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				foreach (var stick in held)
					if (stick.Key != null && stick.Key.isActiveAndEnabled && stick.Key.State == UIJoystickState.undefined) Hold(stick.Key.gameObject, stick.Value);
				Engine.Frame();
			}
		}

		static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

		static GameObject Find(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

		/// <summary>Clicks the active button or clickable collider of that name, as a touch on it would.</summary>
		public void Click(string name)
		{
			var target = Object.FindObjectsOfType<Collider>().Select(c => c.gameObject).FirstOrDefault(g => g.name == name) ?? Find(name);
			if (target == null) { output.WriteLine($"nothing to click: {name}"); return; }
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Holds a joystick in a direction: a press on it, then a drag of its radius that way.</summary>
		void Stick(string name, Vector2 direction)
		{
			var stick = Find(name);
			if (stick == null) { output.WriteLine($"no joystick: {name}"); return; }
			Hold(stick, direction);
			var joystick = stick.GetComponent<UIJoystick>();
			if (joystick != null) held[joystick] = direction;
		}

		static void Hold(GameObject stick, Vector2 direction)
		{
			stick.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			stick.SendMessage("OnDrag", direction.normalized * 1000f, SendMessageOptions.DontRequireReceiver);
		}

		void Release(string name)
		{
			Find(name)?.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			foreach (var stick in held.Keys.Where(s => s == null || s.name == name).ToList()) held.Remove(stick);
		}
	}
}
