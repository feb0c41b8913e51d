using UnityEngine;
using Extensions;

/// <summary>
/// An alert view: a title, an optional title icon, a confirm button (index 0) and other buttons
/// (index 1, 2 ...). A press sends the callback method to the target with the button's index and
/// closes the view. The background grows to fit the content.
/// </summary>
public class UIAlertViewControllerBase : MonoBehaviour
{
	public UILabel titleLabel;
	public GameObject titleIcon;
	public UIButton confirmButton;
	public UIButton[] otherButtons = new UIButton[0];
	public UIWidget background;
	public Transform content;

	private GameObject alertCallbackTarget;
	private string alertCallbackMethod;

	/// <summary>
	/// Extra height (in pixels) added to the background around the content.
	/// </summary>
	protected virtual float AddToHeightPx
	{
		get
		{
			return 0;
		}
	}

	public void SetCallback(GameObject alertCallbackTarget_, string alertCallbackMethod_)
	{
		alertCallbackTarget = alertCallbackTarget_;
		alertCallbackMethod = alertCallbackMethod_;
	}

	/// <summary>
	/// Buttons without a title (null or empty) are hidden.
	/// </summary>
	public void Show(string title_, string confirmButtonTitle_, string[] otherButtonTitles_, bool showTitleIcon_)
	{
		titleLabel.InitializeLabelWithTextSafely(title_);
		NGUITools.SetActive(titleIcon, showTitleIcon_);

		SetupButton(confirmButton, confirmButtonTitle_, 0);
		for (int i = 0; i < otherButtons.Length; i++)
		{
			string otherButtonTitle = (otherButtonTitles_ != null && i < otherButtonTitles_.Length) ? otherButtonTitles_[i] : null;
			SetupButton(otherButtons[i], otherButtonTitle, i + 1);
		}

		if (background != null && content != null)
		{
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(content, false);
			background.height = Mathf.CeilToInt(bounds.size.y + AddToHeightPx);
		}
	}

	private void SetupButton(UIButton button, string title, int buttonIndex)
	{
		button.InitializeButtonWithTextSafely(title);
		EventDelegate.Set(button.onClick, delegate () {
			OnButtonPressed(buttonIndex);
		});
	}

	private void OnButtonPressed(int buttonIndex)
	{
		if (alertCallbackTarget != null && !string.IsNullOrEmpty(alertCallbackMethod))
		{
			alertCallbackTarget.SendMessage(alertCallbackMethod, buttonIndex, SendMessageOptions.DontRequireReceiver);
		}
		Close();
	}

	public void Close()
	{
		NGUITools.SetActive(gameObject, false);
		Destroy(gameObject);
	}
}
