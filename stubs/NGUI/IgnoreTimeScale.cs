// Stands in for NGUI's IgnoreTimeScale: a behaviour that measures real time between its own calls, whatever Time.timeScale is.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mLastTime = -1f;

	/// <summary>Real seconds since the previous call; the first call gives 0.</summary>
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mLastTime < 0f ? 0f : Mathf.Max(0f, now - mLastTime);
		mLastTime = now;
		return delta;
	}
}
