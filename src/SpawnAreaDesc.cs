/*
 * Describes a rectangular spawn area by its right and forward axes and its size along each;
 * SpawnerController picks random points inside it.
 */
using UnityEngine;

public class SpawnAreaDesc
{
    public SpawnAreaDesc(Vector3 rightDirection_, Vector3 forwardDirection_, Vector2 areaSize_ )
    {
        rightDirection = rightDirection_;
        forwardDirection = forwardDirection_;
        areaSize = areaSize_;
    }

    public SpawnAreaDesc()
    {

    }

    public Vector3 rightDirection = Vector3.zero;
    public Vector3 forwardDirection = Vector3.zero;
    public Vector2 areaSize = Vector2.one;
}
