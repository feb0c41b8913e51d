/*
 * Shows a localized alert that has a title but no message label. ShowAlert builds a four-value
 * array matching Show's parameters. Show only guards against edit mode and forwards everything to
 * the base alert.
 */
using UnityEngine;
using Extensions;

[ExecuteInEditMode]
public class UINotificationsAlertController : UIAlertViewControllerBase {

    public static void ShowAlert(GameObject alertCallbackTarget_, string alertCallbackMethod_){
        UIAlertViewFactory.Instance.PrepareToShow();
        bool showTitleIcon_ = false;
        // The localized description string is used as the title.
        string title_ = GameStrings.GetLocalizedString(GameStrings.NotificationsAV_Description);            
        // Order: title, confirm title, other titles, icon flag; both button titles are single
        // spaces.
        object[] args = new object[] {
            title_,
            " ",
            new string[] {" "},
            showTitleIcon_
        };

        UIAlertViewFactory.Instance.ShowAlertGeneric<UINotificationsAlertController>(args, alertCallbackTarget_, alertCallbackMethod_, "Prefabs/UI/AlertViews/UINotificationsAlertView", false);

    }
        public void Show(string title_, string confirmButtonTitle_, string[] otherButtonTitles_, bool showTitleIcon_) {
            // In the editor outside play mode this logs a warning and does not show the alert.
            if (Application.isEditor && !Application.isPlaying) {
                Debug.LogWarning("Show can only be called in play mode");
                return;
            }
            base.Show(title_, confirmButtonTitle_, otherButtonTitles_, showTitleIcon_);
        }

}
