/*
 * Serializable data listing entities that may spawn, each with a chance, during a time window.
 */
using UnityEngine;

[System.Serializable]
public class EntityByTimeDesc
{
    public float timeStart;
    public float timeEnd;
    
    public EntitySpawnDesc[] descs;
}

[System.Serializable]
public class EntitySpawnDesc
{
    public bool isDroped;
    public GameEntity entity;
    public float chance;
}
