/*
 * Bundles the hit position, direction and target entity of a bullet's damage into one object.
 */
using UnityEngine;

public class BulletDamageDesc
{
    public Vector3 position = Vector3.zero;
    public Vector3 direction = Vector3.zero;
    public GameEntity target;

    public BulletDamageDesc(Vector3 position, Vector3 direction, GameEntity target)
    {
        this.position = position;
        this.direction = direction;
        this.target = target;
    }
}
