using UnityEngine;

[AddComponentMenu("NGUI/UI/Anchor2D"), ExecuteInEditMode]
public class UIAnchor2D : UIAnchor
{
    public bool anchorX = true;

    public bool anchorY = true;

    /// <summary>
    /// Lets the base anchor move the transform, then keeps the old coordinate on each axis that is
    /// not anchored. The z coordinate is always kept.
    /// </summary>
    public override void Update()
    {
        Vector3 v0 = mTrans.localPosition;
        base.Update();
        Vector3 v1 = mTrans.localPosition;

        if (v1.z != v0.z || v1.x != v0.x || v1.y != v0.y)
        {
            v1 = new Vector3(anchorX ? v1.x : v0.x, anchorY ? v1.y : v0.y, v0.z);
            mTrans.localPosition = v1;
        }
    }
}
