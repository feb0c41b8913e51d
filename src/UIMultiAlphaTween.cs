using UnityEngine;

/// <summary>
/// Tween the alpha of every widget under the object (its own included).
/// </summary>
public class UIMultiAlphaTween : UITweener
{
	public float from = 1f;
	public float to = 1f;

	/// <summary>
	/// Reads the first widget's alpha (1 without widgets); setting it sets every widget's.
	/// </summary>
	public float alpha
	{
		get
		{
			UIWidget widget = GetComponentInChildren<UIWidget>(true);
			return widget != null ? widget.alpha : 1f;
		}
		set
		{
			foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
			{
				widget.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}

	public static UIMultiAlphaTween Begin(GameObject go, float duration)
	{
		return UITweener.Begin<UIMultiAlphaTween>(go, duration);
	}
}
