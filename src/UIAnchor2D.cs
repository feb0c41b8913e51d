/*
 * Lets an anchor act on only the X or only the Y axis. After the base update moves the transform,
 * any disabled axis keeps its old coordinate, and z is always kept.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Anchor2D"), ExecuteInEditMode]
public class UIAnchor2D : UIAnchor
{
    public bool anchorX = true;

    public bool anchorY = true;

    public override void Update()
    {
        Vector3 oldPosition = mTrans.localPosition;
        base.Update();
        Vector3 newPosition = mTrans.localPosition;

        if (newPosition.z != oldPosition.z || newPosition.x != oldPosition.x || newPosition.y != oldPosition.y)
        {
            newPosition = new Vector3(anchorX ? newPosition.x : oldPosition.x, anchorY ? newPosition.y : oldPosition.y, oldPosition.z);
            mTrans.localPosition = newPosition;
        }
    }
}
