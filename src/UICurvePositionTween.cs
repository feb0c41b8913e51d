/*
 * Moves this object's local position along a quadratic Bézier curve from 'from' to 'to', bent by
 * 'through'.
 */
using UnityEngine;

public class UICurvePositionTween : UITweener
{
	public Vector3 from;
	public Vector3 through;
	public Vector3 to;

	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public Vector3 position { get { return cachedTransform.localPosition; } set { cachedTransform.localPosition = value; } }

	protected override void OnUpdate (float factor, bool isFinished) 
	{
        // A factor of 0.5 gives 0.25·from + 0.5·through + 0.25·to, so the path passes near
        // 'through', not through it.
        cachedTransform.localPosition = Mathf.Pow(1.0f - factor, 2) * from + 2 * (1-factor) * factor * through + Mathf.Pow(factor, 2) * to;
	}
}
