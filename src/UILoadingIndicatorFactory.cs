using UnityEngine;

/// <summary>
/// Shows and hides one plain loading indicator object under the interface root. It is created on
/// first use and again after a scene load has taken it away.
/// </summary>
public static class UILoadingIndicatorFactory
{
	private static GameObject indicator;

	/// <summary>
	/// A modal indicator catches the touches (a full-screen collider in front of the interface); an
	/// animated one spins.
	/// </summary>
	public static void Show(bool modal, bool animated)
	{
		if (indicator == null)
		{
			indicator = new GameObject("UILoadingIndicator");
			UIRoot root = Object.FindObjectOfType<UIRoot>();
			if (root)
			{
				indicator.transform.parent = root.transform;
				indicator.layer = root.gameObject.layer;
			}
			indicator.transform.localPosition = Vector3.zero;
			indicator.transform.localScale = Vector3.one;
			indicator.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1f);
		}

		indicator.GetComponent<BoxCollider>().enabled = modal;
		UI360RotationTween spin = UITweener.Begin<UI360RotationTween>(indicator, 1f);
		spin.from = Vector3.zero;
		spin.to = new Vector3(0f, 0f, -360f);
		spin.style = UITweener.Style.Loop;
		spin.enabled = animated;
		NGUITools.SetActive(indicator, true);
	}

	/// <summary>
	/// The indicator shown while the store handles a purchase.
	/// </summary>
	public static void ShowInAppIndicator()
	{
		Show(true, true);
	}

	public static void Hide()
	{
		if (indicator != null)
		{
			NGUITools.SetActive(indicator, false);
		}
	}
}
