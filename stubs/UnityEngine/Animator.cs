// Stands in for Unity's Animator: stored parameters with defaults from a controller, and timed animation events.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// What the host sets up as an animator controller would hold: parameter defaults, and events that follow a
	/// trigger or a bool turned on by sending a message to the animator's GameObject after a delay.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal Dictionary<string, object> defaults = new Dictionary<string, object>();
		internal List<(string parameter, float delay, string message)> events = new List<(string, float, string)>();

		public void SetDefault(string parameter, object value) { defaults[parameter] = value; }

		public void AddEvent(string parameter, float delay, string message) { events.Add((parameter, delay, message)); }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;

		// A clone starts from the controller's defaults with no events pending.
		[System.NonSerialized] Dictionary<string, object> parameters;
		[System.NonSerialized] List<(float left, string message)> pending = new List<(float, string)>();

		public bool isInitialized { get { return true; } }

		Dictionary<string, object> Parameters
		{
			get
			{
				if (parameters == null)
					parameters = runtimeAnimatorController != null ? new Dictionary<string, object>(runtimeAnimatorController.defaults) : new Dictionary<string, object>();
				return parameters;
			}
		}

		T Get<T>(string name)
		{
			object value;
			return Parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
		}

		public float GetFloat(string name) { return Get<float>(name); }
		public void SetFloat(string name, float value) { Parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }

		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			Parameters[name] = value;
			if (value && !was)
				StartEvents(name);
		}

		public void SetTrigger(string name)
		{
			Parameters[name] = true;
			StartEvents(name);
		}


		void StartEvents(string parameter)
		{
			if (runtimeAnimatorController == null)
				return;
			foreach (var e in runtimeAnimatorController.events)
				if (e.parameter == parameter)
					pending.Add((e.delay, e.message));
		}

		/// <summary>Each frame, active animators count down their pending events and send the ones that are due.</summary>
		internal static void FireEvents()
		{
			foreach (Animator animator in FindObjectsOfType<Animator>())
			{
				if (!animator.isActiveAndEnabled || animator.pending.Count == 0)
					continue;
				List<string> due = new List<string>();
				for (int i = animator.pending.Count - 1; i >= 0; i--)
				{
					float left = animator.pending[i].left - Time.deltaTime;
					if (left <= 0f)
					{
						due.Insert(0, animator.pending[i].message);
						animator.pending.RemoveAt(i);
					}
					else
						animator.pending[i] = (left, animator.pending[i].message);
				}
				foreach (string message in due)
					animator.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
