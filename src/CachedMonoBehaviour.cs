/*
 * Looks up the transform once, on first read, and reuses the stored reference.
 */
using UnityEngine;

public class CachedMonoBehaviour : MonoBehaviour
{
	private Transform cachedTransform;

	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}
}
