// Stands in for NGUI's EventDelegate: a callback kept in a list (button clicks, tween ends), optionally run once.
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;
	Callback mCallback;
	[UnityEngine.SerializeField] UnityEngine.MonoBehaviour mTarget;
	[UnityEngine.SerializeField] string mMethodName;

	public EventDelegate(Callback call) { mCallback = call; }
	/// <summary>A delegate set in the inspector: a method of a target component, found by name when it runs.</summary>
	public EventDelegate(UnityEngine.MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public void Execute()
	{
		if (mCallback != null) mCallback();
		else if (mTarget != null)
			for (System.Type type = mTarget.GetType(); type != null; type = type.BaseType)
			{
				var method = type.GetMethod(mMethodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
				if (method == null) continue;
				method.Invoke(mTarget, null);
				return;
			}
	}

	/// <summary>Runs each delegate of the list; one-shot ones leave the list first. Callbacks may change the list.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (!list.Contains(del)) continue;
			if (del.oneShot) list.Remove(del);
			del.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
	{
		EventDelegate del = new EventDelegate(callback);
		Add(list, del, oneShot);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate del, bool oneShot = false)
	{
		if (list == null || del == null || list.Contains(del)) return;
		del.oneShot = oneShot;
		list.Add(del);
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		Set(list, del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		Add(list, del, del != null && del.oneShot);
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate del)
	{
		return list != null && list.Remove(del);
	}
}
