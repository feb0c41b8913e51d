using System;
using System.Globalization;
using System.IO;
using UnityEngine;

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
				case "seconds": Engine.Seconds(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
				case "quit": return false;
				default: output.WriteLine($"unknown command: {words[0]}"); break;
			}
			return true;
		}
	}
}
