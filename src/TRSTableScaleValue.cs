using UnityEngine;

/// <summary>
/// One key pose of a TRSTableScale: local translate, scale and euler rotation at a value in 0..1.
/// </summary>
[System.Serializable]
public struct TRSTableScaleValue
{
	public float value;
	public Vector3 translate;
	public Vector3 scale;
	public Vector3 rotate;
}
