/*
 * Moves the object around a circle of the given radius about center. The angle in degrees is
 * interpolated from `from` to `to` by the tween factor, and the object's world z is kept.
 */
using UnityEngine;

/// <summary>
/// Tween the object's rounded position.
/// </summary>

public class UIRoundPositionTween : UITweener
{
    public Transform relativeTo;
    public Vector3 center = Vector3.zero;
    public float radius;
    public float from;
    public float to = 360;

    Transform mTrans;

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    protected override void OnUpdate (float factor, bool isFinished)
    {
		float angle = Mathf.Deg2Rad * (from * (1f - factor) + to * factor);
		Vector2 position = new Vector2(center.x + radius * Mathf.Cos(angle), center.y + radius * Mathf.Sin(angle));
		// Using the object's own transform as the frame would move the frame along with the
		// object, so its parent is used instead.
		if (relativeTo == cachedTransform)
			relativeTo = cachedTransform.parent;
		if (relativeTo != null)
			position = relativeTo.TransformPoint(position);
        cachedTransform.position = new Vector3(position.x, position.y, cachedTransform.position.z);
	}
}
