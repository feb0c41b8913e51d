// Stands in for NGUI's UIInput and UICamera: typed text passes through onValidate; the current touch and camera of the interface.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public OnValidate onValidate;
	public string value = string.Empty;

	/// <summary>Types the characters at the end of the text; onValidate may change each one or drop it by returning '\0'.</summary>
	public void Insert(string typed)
	{
		foreach (char c in typed)
		{
			char ch = onValidate != null ? onValidate(value, value.Length, c) : c;
			if (ch != '\0') value += ch;
		}
	}
}

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}
