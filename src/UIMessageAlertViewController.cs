/*
 * Shows a titled message alert. The static ShowAlert calls PrepareToShow on the shared factory,
 * then gives it the packed arguments, a callback target and method, and the prefab path. Show
 * fills the message label and passes the remaining values to the base alert.
 */
using UnityEngine;
using Extensions;

[ExecuteInEditMode]
public class UIMessageAlertViewController : UIAlertViewControllerBase {
	public UILabel messageLabel;

	public static void ShowAlert(string title_, string message_, string confirmButtonTitle_, string[] otherButtonTitles_, GameObject alertCallbackTarget_, string alertCallbackMethod_, bool showTitleIcon_ = true) {
		UIAlertViewFactory.Instance.PrepareToShow();		

		// The element order matches Show's parameters: title, message, confirm title, other
		// titles, then the icon flag.
		object[] args = new object[] {
			title_,
			message_,
			confirmButtonTitle_,
			otherButtonTitles_,
			showTitleIcon_
		};

		UIAlertViewFactory.Instance.ShowAlertGeneric<UIMessageAlertViewController>(args, alertCallbackTarget_, alertCallbackMethod_, "Prefabs/UI/AlertViews/UIMessageAlertView", false);
	}

	public void Show(string title_, string message_, string confirmButtonTitle_, string[] otherButtonTitles_, bool showTitleIcon_) {
		// In the editor outside play mode this only logs a warning and leaves the label untouched.
		if (Application.isEditor && !Application.isPlaying) {
			Debug.LogWarning("Show can only be called in play mode");
			return;
		}

		messageLabel.InitializeLabelWithTextSafely(message_);

		LocalizationSpecificUILabel locaizationSpecificLbl = messageLabel.GetComponent<LocalizationSpecificUILabel>();
		if (locaizationSpecificLbl) {
			// Setup runs only after the message text is set, and only when the label carries this
			// component.
			locaizationSpecificLbl.Setup();
		}

		base.Show(title_, confirmButtonTitle_, otherButtonTitles_, showTitleIcon_);
	}

	/// <summary>
	/// Adds 60 pixels to the alert height for the message label.
	/// </summary>
	protected override float AddToHeightPx {
		get {
			return 60;
		}
	}
}
