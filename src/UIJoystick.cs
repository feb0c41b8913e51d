using UnityEngine;

/// <summary>
/// An on-screen stick driven by NGUI's press and drag events. position is the finger's offset
/// from where it touched down, in radii, so its length is at most 1.
/// </summary>
public class UIJoystick : MonoBehaviour
{
	// How far (in screen pixels) the finger moves for a full deflection.
	public float radius = 100f;

	public Vector2 position { get; private set; }
	public UIJoystickState State { get; private set; }

	private Vector2 dragOffset = Vector2.zero;

	void OnPress(bool isPressed)
	{
		if (!enabled)
		{
			return;
		}
		dragOffset = Vector2.zero;
		position = Vector2.zero;
		State = isPressed ? UIJoystickState.press : UIJoystickState.undefined;
	}

	void OnDrag(Vector2 delta)
	{
		if (!enabled || State == UIJoystickState.undefined)
		{
			return;
		}
		dragOffset += delta;
		position = Vector2.ClampMagnitude(dragOffset / radius, 1f);
		State = UIJoystickState.drag;
	}

	// A disabled stick lets go, so a finger held through a pause does not steer afterwards.
	void OnDisable()
	{
		dragOffset = Vector2.zero;
		position = Vector2.zero;
		State = UIJoystickState.undefined;
	}
}
