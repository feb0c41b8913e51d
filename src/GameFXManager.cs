/*
 * Plays hit effects for two events: a bullet hitting an enemy or a barrier, and the player taking
 * damage. Each effect has a template particle system and its own queue of idle copies. PopFromPool
 * reuses a queued copy or clones the template; the effect is then placed, cleared and played, and
 * a coroutine returns it to its queue after its full run time. Event subscription and removal go
 * through the overridden UIController listener methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameFXManager : UIController 
{
    [SerializeField] protected ParticleSystem enemyDamageParticleSystem;
    [SerializeField] protected ParticleSystem playerTakeDamageParticleSystem;
    [SerializeField] protected ParticleSystem barrierSparksParticleSystem;
    
    /// <summary>
    /// Holds idle, deactivated copies; each queue grows to the largest number of effects of that
    /// kind playing at once.
    /// </summary>
    private Queue<ParticleSystem> enemyDamageParticleSystemPool = new Queue<ParticleSystem>();
    private Queue<ParticleSystem> playerTakeDamageParticleSystemPool = new Queue<ParticleSystem>();
    private Queue<ParticleSystem> barrierSparksParticleSystemPool = new Queue<ParticleSystem>();
    
#region Events
    
    public override void SetupAllEventListners()
    {
        EventsManager.AddSimpleDelegate(EGameEvent.OnBulletDamageInfliction, OnBulletDamageInfliction);
        EventsManager.AddSimpleDelegate(EGameEvent.OnPlayerTakeDamage, OnPlayerTakeDamage);
    }
    
    public override void RemoveAllEventListners()
    {
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnBulletDamageInfliction, OnBulletDamageInfliction);
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnPlayerTakeDamage, OnPlayerTakeDamage);
    }
    
    void OnBulletDamageInfliction(object eventDesc)
    {
        BulletDamageDesc bulletDamageDesc = (BulletDamageDesc)eventDesc;
        // Hits with no target, or on any other target type, play no effect.
        if(bulletDamageDesc.target)
        {
            if(bulletDamageDesc.target is EnemyCharacterController)
            {
                ParticleSystem enemyDamagePS = PopFromPool(enemyDamageParticleSystemPool, enemyDamageParticleSystem);
                enemyDamagePS.transform.position = bulletDamageDesc.position;
                // The effect faces against the bullet's direction, back toward where it came from;
                // the player effect below uses its direction unchanged.
                enemyDamagePS.transform.forward = -bulletDamageDesc.direction;
                
                // Clear drops particles left from an earlier use before the effect replays.
                enemyDamagePS.Clear();
                enemyDamagePS.Play();
                
                float delay = GetParticleSystemFinishPeriod(enemyDamagePS);
                StartCoroutine(PushToPoolCoroutine(delay, enemyDamageParticleSystemPool, enemyDamagePS));
            }
            else
                if(bulletDamageDesc.target is BarrierController)
            {
                ParticleSystem barierSparksDamagePS = PopFromPool(barrierSparksParticleSystemPool, barrierSparksParticleSystem);
                barierSparksDamagePS.transform.position = bulletDamageDesc.position;
                barierSparksDamagePS.transform.forward = -bulletDamageDesc.direction;
                
                barierSparksDamagePS.Clear();
                barierSparksDamagePS.Play();
                
                float  delay = GetParticleSystemFinishPeriod(barierSparksDamagePS);
                StartCoroutine(PushToPoolCoroutine(delay, barrierSparksParticleSystemPool, barierSparksDamagePS));
            }
        }
    }
    
    void OnPlayerTakeDamage(object eventDesc)
    {
        PlayerTakeDamageDesc playerTakeDamageDesc = (PlayerTakeDamageDesc)eventDesc;
        ParticleSystem playerTakeDamagePS = PopFromPool(playerTakeDamageParticleSystemPool, playerTakeDamageParticleSystem);
        playerTakeDamagePS.transform.position = playerTakeDamageDesc.position;
        playerTakeDamagePS.transform.forward = playerTakeDamageDesc.direction;
        
        playerTakeDamagePS.Clear();
        playerTakeDamagePS.Play();
        
        float delay = GetParticleSystemFinishPeriod(playerTakeDamagePS);
        StartCoroutine(PushToPoolCoroutine(delay, playerTakeDamageParticleSystemPool, playerTakeDamagePS));
    }

#endregion
 
    private ParticleSystem PopFromPool(Queue<ParticleSystem> pool, ParticleSystem modelParticleSystem )
    {
        ParticleSystem result = null;        
        
        if(pool != null && pool.Count > 0)
        {
            result = pool.Dequeue();
        }
        else
        {
            // The clone shares the template's parent and scale, with zero local position and
            // rotation; callers then set its world position and facing.
            GameObject particleSystemGameObject = Instantiate(modelParticleSystem.gameObject);
            Transform cachedTransform = particleSystemGameObject.transform;
            cachedTransform.parent = modelParticleSystem.transform.parent;
            cachedTransform.localPosition = Vector3.zero;
            cachedTransform.localEulerAngles = Vector3.zero;
            cachedTransform.localScale = modelParticleSystem.transform.localScale;
            
            result = particleSystemGameObject.GetComponent<ParticleSystem>();
        }
        
        if(result)
        {
            // Copies are deactivated when returned to a pool, so each one is reactivated here.
            NGUITools.SetActive(result.gameObject, true);
        }
        
        return result;
    }

    private void PushToPool(Queue<ParticleSystem> pool, ParticleSystem particleSystem)
    {
        // Copies destroyed in the meantime fail this Unity null check and are dropped rather than
        // queued.
        if(particleSystem)
        {
            if(pool == null)
            {
                pool = new Queue<ParticleSystem>();
            }
            
            NGUITools.SetActive(particleSystem.gameObject, false);
            pool.Enqueue(particleSystem);
        }
    }
    
    private IEnumerator PushToPoolCoroutine(float delay, Queue<ParticleSystem> pool, ParticleSystem particleSystem)
    {
        // If this object is deactivated or destroyed before the delay ends, the coroutine stops
        // and the copy is never returned.
        yield return new WaitForSeconds(delay);
        PushToPool(pool, particleSystem);
    }
    
    private float GetParticleSystemFinishPeriod(ParticleSystem particleSystem)
    {
        // Total run time is duration plus start delay plus particle lifetime; e.g. 1 + 0.2 + 0.5
        // gives 1.7 s before the copy is pooled.
        return particleSystem.duration + particleSystem.startDelay + particleSystem.startLifetime;
    }


}
