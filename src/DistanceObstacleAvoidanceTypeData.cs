/*
 * Serializable avoidance settings chosen by distance: type, radius, priority 0 to 99, speed-change
 * radius.
 */
using System;
using UnityEngine;

[Serializable]
public class DistanceObstacleAvoidanceTypeData
{
    public float distance;
    public ObstacleAvoidanceType obstacleAvoidanceType;
    public float radius;
    [Range(0, 99)]
    public int avoidancePriority = 99;
    public float speedChangingRadius = 0.5f;
}
