/*
 * Serializable x and y Euler angles, each limited to 0–360 in the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class MapCameraEulerAngles
{
  [Range(0.0f, 360f)]
  public float x;
  [Range(0.0f, 360f)]
  public float y;
}
