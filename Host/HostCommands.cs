using System;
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
		public HostCommands(TextWriter output) { this.output = output; }

		/// <summary>Runs one command line; false when the host should stop.</summary>
		public bool Run(string line)
		{
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			switch (words[0])
			{
				case "frames": Engine.Frames(int.Parse(words[1])); break;
				case "seconds": Engine.Seconds(Number(words[1])); break;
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
			stick.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			stick.SendMessage("OnDrag", direction.normalized * 1000f, SendMessageOptions.DontRequireReceiver);
		}

		void Release(string name) => Find(name)?.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}
}
