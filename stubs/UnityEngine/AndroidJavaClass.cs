// Stands in for Unity's bridge to Android Java classes: static calls are recorded and logged, not run.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaClass
	{
		public struct Call
		{
			public string className;
			public string methodName;
			public object[] args;
		}

		/// <summary>Every static call made so far, in order (scheduled and cancelled notifications among them).</summary>
		public static readonly List<Call> calls = new List<Call>();

		readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args)
		{
			calls.Add(new Call { className = className, methodName = methodName, args = args });
			Debug.Log(string.Format("AndroidJavaClass {0}.{1}({2})", className, methodName, string.Join(", ", args)));
		}
	}
}
