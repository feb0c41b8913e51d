/// <summary>
/// What the finger does on a joystick: nothing (undefined), touched it (press) or moves it (drag).
/// </summary>
public enum UIJoystickState
{
	undefined,
	press,
	drag
}
