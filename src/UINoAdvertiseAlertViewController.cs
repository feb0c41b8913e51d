/*
 * Shows a fixed alert whose title and message are localized from GameStrings keys, with the title
 * icon turned off. ShowAlert takes only the callback target and method. It builds the same
 * five-value argument array as the message alert and hands it to the factory with this alert's
 * prefab path. Show then fills the message label, runs any localization-specific setup and defers
 * the rest to the base alert.
 */
using UnityEngine;
using Extensions;

[ExecuteInEditMode]
public class UINoAdvertiseAlertViewController : UIAlertViewControllerBase {
        public UILabel messageLabel;

        public static void ShowAlert(GameObject alertCallbackTarget_, string alertCallbackMethod_){

            UIAlertViewFactory.Instance.PrepareToShow();
            // The icon flag is fixed here, so callers cannot switch the title icon on.
            bool showTitleIcon_ = false;
            string title_ = GameStrings.GetLocalizedString(GameStrings.NoAdvertise_Title);
            string message_ = GameStrings.GetLocalizedString(GameStrings.NoAdvertiseAV_Description);
            // A single space stands in for the confirm title and for the one extra button title,
            // so both buttons get non-empty text with nothing readable on it.
            object[] args = new object[] {
                title_,
                message_,
                " ",
                new string[] {" "},
                showTitleIcon_
            };

            UIAlertViewFactory.Instance.ShowAlertGeneric<UINoAdvertiseAlertViewController>(args, alertCallbackTarget_, alertCallbackMethod_, "Prefabs/UI/AlertViews/UINoAdvertiseAlertView", false);


        }

        public void Show(string title_, string message_, string confirmButtonTitle_, string[] otherButtonTitles_, bool showTitleIcon_) {
            // Outside play mode in the editor this returns after the warning, before touching the
            // label.
            if (Application.isEditor && !Application.isPlaying) {
                Debug.LogWarning("Show can only be called in play mode");
                return;
            }

            messageLabel.InitializeLabelWithTextSafely(message_);

            LocalizationSpecificUILabel locaizationSpecificLbl = messageLabel.GetComponent<LocalizationSpecificUILabel>();
            if (locaizationSpecificLbl) {
                locaizationSpecificLbl.Setup();
            }

            base.Show(title_, confirmButtonTitle_, otherButtonTitles_, showTitleIcon_);
        }

        /// <summary>
        /// Adds 60 pixels to the alert height, the same amount as the message alert.
        /// </summary>
        protected override float AddToHeightPx {
            get {
                return 60;
            }
        }
}
