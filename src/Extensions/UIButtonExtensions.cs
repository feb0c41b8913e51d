/*
 * Extension methods for NGUI buttons: one measures a button's visible bounds, the other sizes and
 * positions a label so it fits beside an optional icon inside the button.
 */
using UnityEngine;

namespace Extensions
{
    public static class UIButtonExtensions
    {
        public static Vector2 GetSize(this UIButton button)
        {
            // Runs the button's one-time initialisation before measuring, setting the flag first
            // so it is not repeated.
            if(!button.mInitDone)
            {
                button.mInitDone = true;
                button.OnInit();
            }

            // Measures tweenTarget when one is set, otherwise the button's own transform.
            var bounds = NGUIMath.CalculateRelativeWidgetBounds(button.tweenTarget == null ? button.transform : button.tweenTarget.transform);

            return bounds.size;
        }

        public static void AlignLabelWithIcon(this UIButton button, UILabel label, UIWidget icon, float offset, float scaleCoeff = 1, float fillPercent = 0.8f)
        {
            Transform buttonTransform = button.tweenTarget == null ? button.transform : button.tweenTarget.transform;

            Vector3 position = label.transform.localPosition;

            // Uses the first UISprite found under the target, including inactive ones, scaled by
            // fillPercent and divided by scaleCoeff. For example, 200 × 0.8 / 1 gives 160.
            int width = Mathf.RoundToInt(Mathf.Abs(buttonTransform.GetComponentsInChildren<UISprite>(true)[0].width) * fillPercent / scaleCoeff);

            if(icon.gameObject.activeSelf)
            {
                // Takes the icon's right edge. For example, an icon at x 20 with width 30 gives
                // 50; with offset 10 the label moves to -15 and its width drops from 160 to 110.
                float iconExtent = icon.transform.localPosition.x + icon.width;

                position.x = offset - iconExtent / 2;

                width -= (int)(iconExtent / scaleCoeff);
            }
            else
            {
                position.x = offset;
            }

            label.width = width;

            label.transform.localPosition = position;
        }
    }
}
