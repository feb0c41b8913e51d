/*
 * Places entities taken from a pool on a repeating timer. Setup supplies the pool, a checker, a
 * parent and an optional area, and restarts the timer at zero. DoUpdate advances the timer only
 * while the checker allows it. When the timer runs out it sleeps, and the Spawn coroutine pops a
 * random-size batch capped by maxSpawnCount, places each entity at a random point in the area
 * snapped to the NavMesh and fires OnGameEntitySpawn. The coroutine then subtracts the batch and
 * restarts the interval timer. The spawner removes itself once maxSpawnCount is exactly zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SpawnerController : GameEntity
{
    public GameEntity prototypeCtrl = null;
    public GameEntity additionalEntity = null;

    /// <summary>
    /// Decides in DoStart whether spawn points are snapped to the NavMesh.
    /// </summary>
    private bool hasNavMeshAgent = false;
    public SpawnDesc spawnDesc;

    protected Timer spawnTimer = null;

    private SpawnAreaDesc spawnAreaDesc = null;

    public ISpawnableChecker spawnableChecker;   

    public Vector3 leftBottomPointSpawn = Vector3.zero;
    
    public GameEntityStack Stack
    {
        get;
        private set;
    }

    public Transform ParentTransformForSpawned
    {
        get;
        private set;
    }

    protected override void DoStart()
    {
        base.DoStart();
        if (prototypeCtrl)
        {
            hasNavMeshAgent = (prototypeCtrl.GetComponent<NavMeshAgent>() != null);
        }
        else
        {
            // Without a prototype this component is disabled.
            enabled = false;
        }

        // Setup can run before DoStart, as SpawnZoneController calls it right after AddChild. This
        // check keeps Setup's zero-delay timer instead of replacing it.
        if (spawnTimer == null)
        {
            spawnTimer = new Timer(spawnDesc.intervalTime, Timer.ETimerState.Runned);
        }
    }

    protected override void SetupAllEventsListeners()
    {
        base.SetupAllEventsListeners();
        EventsManager.AddSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
    }

    protected override void RemoveAllEventsListeners()
    {
        base.RemoveAllEventsListeners();
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
    }

    private void OnGameStateChanged(object eventDesc)
    {
        GameStateChangedEvent eventDescription = (GameStateChangedEvent)eventDesc;
        // Pause is tested first, so a paused event stops the timer whatever the new state is.
        if (eventDescription.IsPaused)
        {
            Stop();
        }
        else if (eventDescription.NewState == EGameState.game)
        {
            WakeUp();
        }
    }

    public void Setup(GameEntityStack stack, ISpawnableChecker checker, Transform parentTransformForSpawned, Vector3 leftBottomPointSpawn_, SpawnAreaDesc spawnAreaDesc_ = null)
    {
        Vector3 lossyScale = Transfrom.lossyScale;

        if (spawnAreaDesc_ != null)
        {
            // The corner is only taken along with an area; without an area, spawns use this
            // object's own position.
            spawnAreaDesc = spawnAreaDesc_;

            leftBottomPointSpawn = leftBottomPointSpawn_;
        }

        Stack = stack;           

        spawnableChecker = checker;        

        ParentTransformForSpawned = parentTransformForSpawned;

        // A zero-length timer lets the first batch spawn on the first update the checker allows.
        spawnTimer = new Timer(0f, Timer.ETimerState.Runned);
    }

    protected virtual IEnumerator Spawn()
    {
        if (prototypeCtrl)
        {
            // The int Random.Range excludes its upper bound, hence the +1. With min 2 and max 4
            // the draw is 2 to 4; a draw of 3 with maxSpawnCount 2 is cut to 2.
            int countForSpawn = UnityEngine.Random.Range(spawnDesc.minCountPerSpawn, spawnDesc.maxCountPerSpawn + 1);
            if(countForSpawn > spawnDesc.maxSpawnCount)
            {
                countForSpawn = spawnDesc.maxSpawnCount;
            }

            for (int i = 0; i < countForSpawn; i++)
            {           
                Vector3 spawnPosition = CreateSpawnPosition();

                GameEntity result = Stack.Pop(prototypeCtrl, spawnPosition, default(Vector3));

                if (result)
                {                    
                    // Enemies are given this pool to return to when they die.
                    if(result is EnemyCharacterController)
                    {
                        result.poolOnDeath = Stack;
                        ((EnemyCharacterController)result).SpawnPosition = spawnPosition;
                    }
                    result.Transfrom.parent = ParentTransformForSpawned;
                    result.InitFromPrototype(prototypeCtrl);

                    if (additionalEntity && result is EnemyCharacterController)
                    {
                        ((EnemyCharacterController)result).spawnedEntityOnDead = additionalEntity;
                    }

                    EventsManager.FireImmediate(EGameEvent.OnGameEntitySpawn, new SpawnEntityEvent(result, this));

                    // Batches smaller than 4 place one entity per frame; larger batches are placed
                    // all in one frame.
                    if(countForSpawn < 4)
                    {
                        yield return null;
                    }
                }
            }

            // The whole batch count is subtracted, including any pop that returned nothing.
            spawnDesc.maxSpawnCount -= countForSpawn;
            spawnTimer = new Timer(spawnDesc.intervalTime, Timer.ETimerState.Runned);
        }
    }

    protected override void DoUpdate()
    {
        if (spawnTimer.IsRunned)
        {
            if (spawnableChecker == null || spawnableChecker.CanSpawn())
            {
                spawnTimer.UpdateTime();
                if (spawnTimer.GetLeftTime() <= 0)
                {
                    // Asleep while the batch spawns; Spawn starts the next interval's timer.
                    spawnTimer.Sleep();
                    StartCoroutine(Spawn());
                }

                // Removal happens only when the count is exactly zero.
                if(spawnDesc.maxSpawnCount == 0)
                {
                    RemoveFromGame();
                }
            }
        }
    }    
    
    public void Stop()
    {
        spawnTimer.Sleep();
    }

    private void WakeUp()
    {
        spawnTimer.WakeUp(false);
    }

    protected Vector3 CreateSpawnPosition()
    {
        Vector3 spawnPos = Vector3.zero;

        if(spawnAreaDesc != null)
        {            
            float minRightCoeff = 0f;
            float maxRightCoeff = spawnAreaDesc.areaSize.x;

            float minForwardCoeff = 0f;
            float maxForwardCoeff = spawnAreaDesc.areaSize.y;

            // The float Random.Range includes both bounds, so points can lie on the area's edges.
            float randomRightCoeff = UnityEngine.Random.Range(minRightCoeff, maxRightCoeff);
            float randomForwardCoeff = UnityEngine.Random.Range(minForwardCoeff, maxForwardCoeff);

            // With corner (6,0,20), right axis (1,0,0) at 2 and forward axis (0,0,1) at 3, the
            // point is (8,y,23), and y is then set to this spawner's height.
            spawnPos = leftBottomPointSpawn + spawnAreaDesc.rightDirection * randomRightCoeff + spawnAreaDesc.forwardDirection * randomForwardCoeff;
            spawnPos = new Vector3(spawnPos.x, Transfrom.position.y, spawnPos.z);
        }
        else
        {
            spawnPos = Transfrom.position;
        }      

        NavMeshHit hit;
        // Only prototypes with a NavMeshAgent are snapped, to the nearest NavMesh point within 100
        // units; if none is found the point is kept.
        if(hasNavMeshAgent && NavMesh.SamplePosition(spawnPos, out hit, 100.0f, NavMesh.AllAreas))
        {            
            spawnPos = hit.position;            
        }

        return spawnPos;
    }
       
}
