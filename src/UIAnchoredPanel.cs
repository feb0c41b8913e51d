/*
 * On awake, finds a child named Anchor. On each update after the base controller's, it sets that
 * anchor's relative offset to this panel's local position divided by the camera's width and
 * height.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAnchoredPanel : UIController
{
    protected UIAnchor rootAnchor;

    protected override void DoStart()
    {
        base.DoStart();
    }

    protected override void DoAwake()
    {
        Transform anchorTransform = transform.FindChild("Anchor");

        if (anchorTransform)
        {
            rootAnchor = anchorTransform.GetComponent<UIAnchor>();
        }

    }

    protected override void DoUpdate()
    {
        base.DoUpdate();

        if ((mCamera != null) && (rootAnchor != null))
        {
            // For example, x 160 with a camera width of 640 gives a relative offset of 0.25.
            rootAnchor.relativeOffset = new Vector2(transform.localPosition.x / camWidth, transform.localPosition.y / camHeight);
        }
    }
}
