/*
 * Tweens local Euler angles linearly from "from" to "to". On each axis with a nonzero delta, the
 * angle is then rounded down to a multiple of that delta, so the rotation moves in discrete steps.
 */
using UnityEngine;

public class UI360RotationTween : UITweener
{
    private Transform mTrans;
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    public Quaternion rotation { get { return cachedTransform.localRotation; } set { cachedTransform.localRotation = value; } }

    public Vector3 from;
    public Vector3 to;
    public Vector3 delta;

    protected override void OnUpdate (float factor, bool isFinished)
    {
        cachedTransform.localEulerAngles = from * (1f - factor) + to * factor;

        // The angles are read back after being assigned, so snapping works on Unity's normalised
        // 0–360 values. For example, y 100 with delta 45 becomes 90.
        float x = cachedTransform.localEulerAngles.x;
        float y = cachedTransform.localEulerAngles.y;
        float z = cachedTransform.localEulerAngles.z;

        if (delta.x != 0f) x -= x % delta.x;

        if (delta.y != 0f) y -= y % delta.y;

        if (delta.z != 0f) z -= z % delta.z;

        cachedTransform.localEulerAngles = new Vector3(x, y, z);
    }
}
