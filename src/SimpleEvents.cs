/*
 * Keyed publish/subscribe hub holding one multicast delegate per EGameEvent. AddSimpleDelegate
 * creates or extends that delegate, and FireImmediate invokes it at once. Fire queues the event so
 * that the next Update delivers it. Every static call goes through the single instance set in
 * Awake, so that Awake must run first. An event with no dictionary entry is dropped by both fire
 * methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleEvent
{
	public delegate void OnFiredEvent(object eventDesc);
	public OnFiredEvent onFireEventDelegates;

	public void Publish(object eventDesc)
	{
		// After every handler is removed the delegate becomes null, so publishing does nothing.
		if (onFireEventDelegates != null)
			onFireEventDelegates(eventDesc);
	}
}

public class EventsManager : MonoBehaviour
{
	private class LateSimpleEvent
	{
		public LateSimpleEvent(SimpleEvent evt, object eventDesc)
		{
			SimpleEvent = evt;
			EventDesc = eventDesc;
		}
		
		public SimpleEvent SimpleEvent { get; private set; }
		public object EventDesc { get; private set; }
	};

	private Dictionary<EGameEvent, SimpleEvent> simpleEvents = new Dictionary<EGameEvent, SimpleEvent>();
	private List<LateSimpleEvent> lateSimpleEvents = new List<LateSimpleEvent>();

	void Awake()
	{
		// A second manager only logs; the first one keeps serving all static calls.
		if(instance != null)
		{
			Debug.LogError("ERROR: More then one of EventsManager");
		}
		else
		{
			instance = this;
		}
	}

	void Update()
	{
		// Copying and then clearing lets handlers call Fire during delivery; those events land in
		// the emptied list and wait for the next Update.
		List<LateSimpleEvent> lateSimpleEventsCopy = new List<LateSimpleEvent>(lateSimpleEvents);
		lateSimpleEvents.Clear();

		foreach (var lateSimpleEvent in lateSimpleEventsCopy)
		{
			lateSimpleEvent.SimpleEvent.Publish(lateSimpleEvent.EventDesc);
		}
	}


	// Calling methods



	public static void Fire(EGameEvent gameEvent, object eventDesc = null)
	{
		// The SimpleEvent is captured when queued, so handlers added to it before delivery still
		// receive the event.
		if (instance.simpleEvents.ContainsKey(gameEvent))
			instance.lateSimpleEvents.Add(new LateSimpleEvent(instance.simpleEvents[gameEvent], eventDesc));
	}

	public static void FireImmediate(EGameEvent gameEvent, object eventDesc = null)
	{
		if (instance.simpleEvents.ContainsKey(gameEvent))
			instance.simpleEvents[gameEvent].Publish(eventDesc);
	}

	public static void AddSimpleDelegate(EGameEvent gameEvent, SimpleEvent.OnFiredEvent func)
	{
		if (instance.simpleEvents.ContainsKey(gameEvent))
			instance.simpleEvents[gameEvent].onFireEventDelegates += func;
		else
		{
			var simpleEvent = new SimpleEvent();
			simpleEvent.onFireEventDelegates += func;
			instance.simpleEvents[gameEvent] = simpleEvent;
		}
	}

	public static void RemoveSimpleDelegate(EGameEvent gameEvent, SimpleEvent.OnFiredEvent func)
	{
		if (instance.simpleEvents.ContainsKey(gameEvent))
			instance.simpleEvents[gameEvent].onFireEventDelegates -= func;
	}

	static EventsManager instance = null;
}
