/*
 * Follows the game camera and, while the game runs, creates spawner children on a timer. Game
 * state events drive the run flag. Entering the game state from anything but pause loads every
 * description into a working list and reads the camera spawn points; pause sleeps or wakes the
 * timer; the end of the game removes all running spawners. Each DoUpdate first follows the camera
 * and refreshes the spawn-area corner. It then creates a spawner for each working description
 * whose start time has passed, gives it a pool, a ZombieSpawnChecker and the area, and drops that
 * description. SpawnEntityEvent pairs a spawned entity with its spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnZoneController : GameEntity
{
    [SerializeField]
    private Camera camera;
    [SerializeField]
    private ESpawnZoneType spawnZoneType;
    private SpawnPointsFromCamera spawnCameraPoints;
    private Transform cameraTransform;
    [SerializeField]
    private List<SpawnZoneDescription> spawnZoneDescriptions;
    [SerializeField]
    private Transform parentTransformForSpawned;
    private Timer spawnTimer = null;
    private bool _isRunned = false;
    private Vector3 oldCameraPosition = Vector3.zero;
    /// <summary>
    /// Descriptions still waiting for their start time; each entry is removed once its spawner
    /// exists.
    /// </summary>
    private List<SpawnZoneDescription> workingSpawners = new List<SpawnZoneDescription>();
    private List<SpawnerController> runnedSpawners = new List<SpawnerController>();
    /// <summary>
    /// Holds descriptions to drop, so the working list is not changed while the loop walks it by
    /// index.
    /// </summary>
    private List<SpawnZoneDescription> spawnersForRemove = new List<SpawnZoneDescription>();
    [SerializeField]
    private Vector2 spawnAreaSize = Vector2.zero;
    /// <summary>
    /// Pool shared by every non-enemy spawner of this zone.
    /// </summary>
    private GameEntityStack objectsStack = new GameEntityStack();
    /// <summary>
    /// Corner of the spawn area from which spawners measure their random offsets.
    /// </summary>
    private Vector3 leftBottomPoint = Vector3.zero;

    /// <summary>
    /// Orders descriptions by ascending startSpawnTime.
    /// </summary>
    public int CompareByStartSpawnTime(SpawnZoneDescription x, SpawnZoneDescription y)
    {
        return x.startSpawnTime.CompareTo(y.startSpawnTime);
    }

    protected override void DoStart()
    {
        base.DoStart();
        // DoUpdate still checks every working description, so this order only decides which
        // spawners are created first within one frame.
        spawnZoneDescriptions.Sort(CompareByStartSpawnTime);
        cameraTransform = camera.GetComponent<Transform>();
        // Seeding the old position makes the first camera delta zero, so the zone does not jump on
        // its first update.
        oldCameraPosition = cameraTransform.position;
    }

    protected override void SetupAllEventsListeners()
    {
        base.SetupAllEventsListeners();
        EventsManager.AddSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
    }

    protected override void RemoveAllEventsListeners()
    {
        base.RemoveAllEventsListeners();
        // Matches the registration in SetupAllEventsListeners, so the handler does not outlive
        // this entity.
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
    }

    protected override void DoUpdate()
    {
        base.DoUpdate();
        // Camera following runs even when spawning is stopped, so the zone keeps its place
        // relative to the camera.
        UpdateByCamera();
        if (IsRunned)
        {
            spawnTimer.UpdateTime();
            // The start check uses whole elapsed seconds.
            int passedSeconds = spawnTimer.GetPassedSeconds();
            for (int i = 0; i < workingSpawners.Count; i++)
            {
                SpawnZoneDescription description = workingSpawners[i];
                if (passedSeconds >= description.startSpawnTime)
                {
                    SpawnerController spawner = null;
                    // Enemy prototypes get an EnemiesSpawnerController; all other prototypes get a
                    // plain SpawnerController.
                    if (description.prototypeCtrl is EnemyCharacterController)
                    {
                        spawner = NGUITools.AddChild<EnemiesSpawnerController>(gameObject);
                    }
                    else
                    {
                        spawner = NGUITools.AddChild<SpawnerController>(gameObject);
                    }

                    spawner.spawnDesc = description.spawnDesc;
                    spawner.prototypeCtrl = description.prototypeCtrl;
                    spawner.additionalEntity = description.additionalEntity;

                    Transform spawnerTransform = spawner.transform;
                    spawnerTransform.parent = Transfrom;

                    if (description.prototypeCtrl is EnemyCharacterController)
                    {
                        string prototypeName = description.prototypeCtrl.Name;
                        // BaseGameLogic.Instance keeps one pool per prototype name for every zone.
                        // It is created the first time that name is seen, so equal names share
                        // pooled objects.
                        if (!BaseGameLogic.Instance.enemisObjectsStacks.ContainsKey(prototypeName))
                        {
                            BaseGameLogic.Instance.enemisObjectsStacks[prototypeName] = new GameEntityStack();
                        }

                        ZombieCharacterData zombieData = (ZombieCharacterData)((EnemyCharacterController)description.prototypeCtrl).ZombieData.Clone();
                        ((EnemiesSpawnerController)spawner).Setup(zombieData, BaseGameLogic.Instance.enemisObjectsStacks[prototypeName], new ZombieSpawnChecker(), parentTransformForSpawned, leftBottomPoint, GetSpawnAreaDesc());
                    }
                    else
                    {
                        // The checker is a ZombieSpawnChecker here too, even for non-enemy
                        // prototypes.
                        spawner.Setup(objectsStack, new ZombieSpawnChecker(), parentTransformForSpawned, leftBottomPoint, GetSpawnAreaDesc());
                    }

                    spawnerTransform.position = Transfrom.position;
                    runnedSpawners.Add(spawner);
                    // The description is only queued here, because removing it during the indexed
                    // loop would skip the next entry.
                    spawnersForRemove.Add(description);
                }
            }

            foreach (SpawnZoneDescription description in spawnersForRemove)
            {
                workingSpawners.Remove(description);
            }
            spawnersForRemove.Clear();
        }
    }

    /// <summary>
    /// As a side effect this recomputes leftBottomPoint. It reads spawnCameraPoints, so it needs
    /// OnGameStarted to have run first.
    /// </summary>
    private SpawnAreaDesc GetSpawnAreaDesc()
    {
        switch (spawnZoneType)
        {
            case ESpawnZoneType.Top:
                // Top: the corner is the right-top centre point moved back along the right axis by
                // the area width. With the centre at (10,0,20), a right axis of (1,0,0) and a
                // width of 4, the corner is (6,0,20).
                leftBottomPoint = spawnCameraPoints.rightTop_SpawnCenterPoint - spawnCameraPoints.rightCameraDirection * spawnAreaSize.x;
                break;
            case ESpawnZoneType.Bottom:
                leftBottomPoint = spawnCameraPoints.leftBottom_SpawnCenterPoint - spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                break;
            case ESpawnZoneType.Left:
                leftBottomPoint = spawnCameraPoints.leftBottom_SpawnCenterPoint - spawnCameraPoints.rightCameraDirection * spawnAreaSize.x;
                break;
            case ESpawnZoneType.Right:
                leftBottomPoint = spawnCameraPoints.rightTop_SpawnCenterPoint - spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                break;
        }

        return new SpawnAreaDesc(spawnCameraPoints.rightCameraDirection, spawnCameraPoints.forwardCameraDirection, spawnAreaSize);
    }

    /// <summary>
    /// Draws the spawn area as a green rectangle, using the same anchors as GetSpawnAreaDesc, and
    /// the camera volume in red.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        if (spawnCameraPoints != null)
        {
            Vector3 leftBottom = Vector3.zero;
            Vector3 rightBottom = Vector3.zero;
            Vector3 leftTop = Vector3.zero;
            Vector3 rightTop = Vector3.zero;

            // Top and Left grow left and forward from their anchor as the right-bottom corner.
            // Bottom and Right grow right and backward from their anchor as the left-top corner.
            switch (spawnZoneType)
            {
                case ESpawnZoneType.Top:
                    rightBottom = spawnCameraPoints.rightTop_SpawnCenterPoint;
                    leftBottom = rightBottom - spawnCameraPoints.rightCameraDirection * spawnAreaSize.x;
                    leftTop = leftBottom + spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                    rightTop = rightBottom + spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                    break;
                case ESpawnZoneType.Bottom:
                    leftTop = spawnCameraPoints.leftBottom_SpawnCenterPoint;
                    rightTop = leftTop + spawnCameraPoints.rightCameraDirection * spawnAreaSize.x;
                    leftBottom = leftTop - spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                    rightBottom = rightTop - spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                    break;
                case ESpawnZoneType.Left:
                    rightBottom = spawnCameraPoints.leftBottom_SpawnCenterPoint;
                    leftBottom = rightBottom - spawnCameraPoints.rightCameraDirection * spawnAreaSize.x;
                    leftTop = leftBottom + spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                    rightTop = rightBottom + spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                    break;
                case ESpawnZoneType.Right:
                    leftTop = spawnCameraPoints.rightTop_SpawnCenterPoint;
                    rightTop = leftTop + spawnCameraPoints.rightCameraDirection * spawnAreaSize.x;
                    leftBottom = leftTop - spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                    rightBottom = rightTop - spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                    break;
            }

            Gizmos.DrawLine(leftBottom, rightBottom);
            Gizmos.DrawLine(rightBottom, rightTop);
            Gizmos.DrawLine(leftBottom, leftTop);
            Gizmos.DrawLine(leftTop, rightTop);
        }

        Gizmos.color = Color.red;
        Transform cameraTrans = camera.transform;
        Matrix4x4 oldMatrix = Gizmos.matrix;
        // During play the z scale of 0.05 squashes the drawn depth to 5 percent.
        if (Application.isPlaying)
        {
            Gizmos.matrix = Matrix4x4.TRS(cameraTrans.position, cameraTrans.localRotation, new Vector3(1f, 1f, 0.05f));
        }
        else
        {
            Gizmos.matrix = Matrix4x4.TRS(cameraTrans.position, cameraTrans.localRotation, Vector3.one);
        }

        if (camera.orthographic)
        {
            // The orthographic box spans the clip range and is centred between the planes. Its
            // width is 2 * orthographicSize * aspect, so size 5 and aspect 1.6 give 16 by 10.
            float depth = camera.farClipPlane - camera.nearClipPlane;
            float center = (camera.farClipPlane + camera.nearClipPlane) * 0.5f;
            Gizmos.DrawWireCube(new Vector3(0f, 0f, center), new Vector3(camera.orthographicSize * 2f * camera.aspect, camera.orthographicSize * 2f, depth));
        }
        else
        {
            Gizmos.DrawFrustum(Vector3.zero, camera.fieldOfView, camera.farClipPlane, camera.nearClipPlane, camera.aspect);
        }

        // Restores the previous gizmo matrix so later gizmo drawing is not transformed.
        Gizmos.matrix = oldMatrix;
    }

    /// <summary>
    /// Setting true creates the timer on first use or wakes the existing one. Setting false only
    /// sleeps a timer that exists.
    /// </summary>
    private bool IsRunned
    {
        get
        {
            return _isRunned;
        }
        set
        {
            if (value)
            {
                if (spawnTimer == null)
                {
                    spawnTimer = new Timer(Timer.ETimerState.Runned);
                }
                else
                {
                    spawnTimer.WakeUp(false);
                }
            }
            else if (spawnTimer != null)
            {
                spawnTimer.Sleep();
            }
            _isRunned = value;
        }
    }

    /// <summary>
    /// Clearing the timer makes the next start create a new one, so elapsed seconds count from zero
    /// again.
    /// </summary>
    private void OnGameEnd()
    {
        IsRunned = false;
        foreach (SpawnerController spawner in runnedSpawners)
        {
            // Spawners that removed themselves compare equal to null through Unity's overloaded
            // equality and are skipped.
            if (spawner != null)
            {
                spawner.Stop();
                spawner.RemoveFromGame();
            }
        }
        runnedSpawners.Clear();
        workingSpawners.Clear();
        spawnTimer = null;
    }

    private void OnGameStarted()
    {
        IsRunned = true;
        foreach (SpawnZoneDescription description in spawnZoneDescriptions)
        {
            workingSpawners.Add(description);
        }
        // Camera points are only read here, so UpdateByCamera leaves the corner unchanged before
        // the first start.
        spawnCameraPoints = GameCameraController.spawnPointsFromCamera;
    }

    private void OnGameStateChanged(object eventDesc)
    {
        GameStateChangedEvent eventDescription = (GameStateChangedEvent)eventDesc;
        switch (eventDescription.NewState)
        {
            case EGameState.pause:
                // In the pause state, the event's IsPaused flag decides whether the timer runs.
                IsRunned = !eventDescription.IsPaused;
                break;
            case EGameState.game:
                // Coming back from pause only resumes the timer; any other entry into the game
                // state is treated as a new start.
                if (eventDescription.OldState == EGameState.pause)
                {
                    IsRunned = !eventDescription.IsPaused;
                }
                else
                {
                    OnGameStarted();
                }
                break;
            case EGameState.endGame:
                // This state handles only pause, game and endGame; other states leave the zone
                // unchanged.
                OnGameEnd();
                break;
            default:
                break;
        }
    }

    private void UpdateByCamera()
    {
        if (spawnCameraPoints != null)
        {
            switch (spawnZoneType)
            {
                case ESpawnZoneType.Top:
                    leftBottomPoint = spawnCameraPoints.rightTop_SpawnCenterPoint - spawnCameraPoints.rightCameraDirection * spawnAreaSize.x;
                    break;
                case ESpawnZoneType.Bottom:
                    leftBottomPoint = spawnCameraPoints.leftBottom_SpawnCenterPoint - spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                    break;
                case ESpawnZoneType.Left:
                    leftBottomPoint = spawnCameraPoints.leftBottom_SpawnCenterPoint - spawnCameraPoints.rightCameraDirection * spawnAreaSize.x;
                    break;
                case ESpawnZoneType.Right:
                    leftBottomPoint = spawnCameraPoints.rightTop_SpawnCenterPoint - spawnCameraPoints.forwardCameraDirection * spawnAreaSize.y;
                    break;
            }
        }

        Vector3 cameraPosition = cameraTransform.position;
        // Only the x and z parts of the camera's movement are applied. A camera step of (2,1,3)
        // moves the zone by (2,0,3).
        Vector3 cameraDelta = cameraPosition - oldCameraPosition;
        Vector3 position = Transfrom.position;
        Transfrom.position = new Vector3(position.x + cameraDelta.x, position.y, position.z + cameraDelta.z);

        foreach (SpawnerController spawner in runnedSpawners)
        {
            // The fresh corner goes to every running spawner each frame, so their random positions
            // follow the camera.
            spawner.leftBottomPointSpawn = leftBottomPoint;
        }

        oldCameraPosition = cameraPosition;
    }
}

/// <summary>
/// Payload for the entity spawn event, sent once for each entity a spawner places.
/// </summary>
public class SpawnEntityEvent
{
    public GameEntity result;
    public SpawnerController spawnerController;

    public SpawnEntityEvent(GameEntity result, SpawnerController spawnerController)
    {
        this.result = result;
        this.spawnerController = spawnerController;
    }
}
