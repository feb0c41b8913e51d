/*
 * Announces itself on start by queuing a spawn event, which EventsManager delivers on its next
 * Update.
 */
using UnityEngine;


[RequireComponent(typeof(Collider))]
public class BarrierController : GameEntity
{
    protected override void DoStart()
    {
        base.DoStart();

        EventsManager.Fire(EGameEvent.OnGameEntitySpawn, new SpawnEntityEvent(this, null));
    }
}
