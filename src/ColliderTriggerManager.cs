using UnityEngine;

/// <summary>
/// Hands its object's trigger messages to listeners elsewhere, so a controller can hear a trigger
/// zone that sits on a child object.
/// </summary>
public class ColliderTriggerManager : MonoBehaviour
{
	public delegate void OnTriggerEvent(Collider other);
	public OnTriggerEvent onTriggerEnterEvent;
	public OnTriggerEvent onTriggerExitEvent;

	private void OnTriggerEnter(Collider other)
	{
		if (onTriggerEnterEvent != null)
			onTriggerEnterEvent(other);
	}

	private void OnTriggerExit(Collider other)
	{
		if (onTriggerExitEvent != null)
			onTriggerExitEvent(other);
	}
}
