/*
 * Holds two spawn centre points and the camera's right and forward directions, all starting at
 * zero.
 */
using UnityEngine;

public class SpawnPointsFromCamera
{
  public Vector3 leftBottom_SpawnCenterPoint = Vector3.zero;
  public Vector3 rightTop_SpawnCenterPoint = Vector3.zero;
  public Vector3 rightCameraDirection = Vector3.zero;
  public Vector3 forwardCameraDirection = Vector3.zero;
}
