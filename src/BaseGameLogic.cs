/*
 * Runs a single game session as a scene-wide singleton: it tracks the game state, spawns the
 * player, keeps lookup tables of live entities, and picks what a dead enemy drops. Control arrives
 * mostly through EventsManager handlers registered in Start, with OnGameStateChanged dispatching
 * each new state to a small handler that sets State and Time.timeScale. Update advances game time
 * and the camera only while playing, and ends the game once the player's health reaches zero. The
 * elapsed time and the player's score feed the drop rolls. Game Center scores are reconciled with
 * the local top score once authentication has completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.SocialPlatforms;

public class BaseGameLogic : MonoBehaviour
{
    public const string PLAYERPREFS_INIT_TOP_SCORE = "topScore";

    /// <summary>
    /// Drop tables with time windows; a table is used only while passedGameTime lies between its
    /// timeStart and timeEnd, inclusive.
    /// </summary>
    [SerializeField] private EntityByTimeDesc[] allEntityByTimeSpawns;

    private float startRoundTime;
    private float stopRoundTime;

    /// <summary>
    /// Set when a drop is handed out and cleared by OnDestroyPickupableObject, so only one drop
    /// from the tables can be pending at a time.
    /// </summary>
    private bool hasPicableObjectOnScene;
    
    /// <summary>
    /// Set by the first Awake; the static members below read it and need that Awake to have run.
    /// </summary>
    private static BaseGameLogic instance = null;
    
    [SerializeField] 
    protected List<Light> lights = new List<Light>();

    public List<Light> Lights { get { return lights; } }

    [HideInInspector]
    public Dictionary<string, GameEntityStack> enemisObjectsStacks = new Dictionary<string, GameEntityStack>();

    [SerializeField] protected GameEntity[] permanentPerks;
    /// <summary>
    /// Kills counted by currKilledZombie from which a permanent perk may be rolled, and the count
    /// at which one is guaranteed.
    /// </summary>
    [SerializeField] protected int minBorderKilledZombie = 15;
    [SerializeField] protected int maxBorderKilledZombie = 25;
    /// <summary>
    /// Copy of chanceDropPermanentPerk taken in Start, used to reset the chance after each
    /// permanent drop.
    /// </summary>
    protected float baseChanceDropPermanentPerk;
    [SerializeField] protected float chanceDropPermanentPerk = 5f;
    protected bool isDropInCurrentPeriod;
    protected int currKilledZombie;

    [SerializeField] protected int maxSpawnedCharacters;
    [SerializeField] protected int maxDistanceToPlayerForRemoveFromMap;

    /// <summary>
    /// Both tables are keyed by the instance ID of the entity's Collider, so GetGameEntity can
    /// resolve a hit collider directly.
    /// </summary>
    private Dictionary<int, GameEntity> _allCharactersInGame = new Dictionary<int, GameEntity>();
    private Dictionary<int, GameEntity> _allOtherGameEntitiesInGame = new Dictionary<int, GameEntity>();

    [SerializeField] protected float worldMovementSpeed = 1f;

    /// <summary>
    /// Called once per enemy death, so the permanent-perk kill counter advances on every call, even
    /// when a table drop is returned. A permanent perk wins first; otherwise nothing drops while a
    /// pickup is still on the scene.
    /// </summary>
    public GameEntity GetRandomSpawnEntityByDead()
    {
        GameEntity retVal = GetPermanentPerk();

        if (retVal != null)
            return retVal;
        
        if (hasPicableObjectOnScene)
            return retVal;
        
        // Seeded with the current score, so the same score always yields the same roll sequence.
        System.Random rnd = new System.Random(this.playerCharacterController.PlayerCharacterData.score);
        
        foreach (var desc in allEntityByTimeSpawns)
        {
            // Skips tables whose window does not contain the current game time.
            if (desc.timeStart > passedGameTime || desc.timeEnd < passedGameTime)
                continue;
            
            bool hasUndropped = false;
            foreach (var spawnDesc in desc.descs)
            {
                if (spawnDesc.isDroped)
                    continue;

                hasUndropped = true;
                // Each undropped entry gets its own roll in [0, max); an entry with chance 0 never
                // drops because the test is strictly greater.
                var roll = rnd.Next(GameConstants.maxPercentForRandomRande);
                if (spawnDesc.chance > roll)
                {
                    spawnDesc.isDroped = true;
                    hasPicableObjectOnScene = true;
                    return spawnDesc.entity;
                }
            }
            // Once every entry in an active table has dropped, the flags are reset so the table
            // cycles again on a later call; this call moves on to the next table.
            if (!hasUndropped)
            {
                foreach (var spawnDesc in desc.descs)
                {
                    spawnDesc.isDroped = false;
                }
            }
        }
        return retVal;
    }

    /// <summary>
    /// Counts the kill, then decides on a permanent perk. With the defaults 15 and 25: kills 1–14
    /// return null; on kills 15–24 a roll is made against a chance that starts at 5 and gains 3
    /// after each miss (5, 8, … 32 on kill 24); on kill 25 a perk is guaranteed. Any drop resets
    /// the counter and the chance.
    /// </summary>
    private GameEntity GetPermanentPerk()
    {
        GameEntity retVal = null;

        // The pre-increment counts this kill before the comparison, and returning early leaves the
        // chance unchanged below the lower border.
        if (++currKilledZombie < minBorderKilledZombie)
            return retVal;

        if (currKilledZombie >= maxBorderKilledZombie)
        {
            currKilledZombie = 0;
            chanceDropPermanentPerk = baseChanceDropPermanentPerk;
            return permanentPerks[UnityEngine.Random.Range(0, permanentPerks.Length)];
        }

        if (!isDropInCurrentPeriod)
        {
            System.Random rnd = new System.Random(this.playerCharacterController.PlayerCharacterData.score);

            var roll = rnd.Next(GameConstants.maxPercentForRandomRande);

            if (chanceDropPermanentPerk > roll)
            {
                isDropInCurrentPeriod = false;
                currKilledZombie = 0;
                chanceDropPermanentPerk = baseChanceDropPermanentPerk;
                retVal = permanentPerks[UnityEngine.Random.Range(0, permanentPerks.Length)];
            }
        }
        if(retVal == null)
            chanceDropPermanentPerk += 3f;
        return retVal;
    }

    public int MaxSpawnedCharacters { get { return maxSpawnedCharacters; } }
    /// <summary>
    /// Characters only; barriers and other entities do not count toward the spawn limit.
    /// </summary>
    public static bool CanSpawnCharacter { get { return (instance._allCharactersInGame.Count < instance.maxSpawnedCharacters); } }
    public static int MaxDistanceToPlayerForRemoveFromMap { get { return instance.maxDistanceToPlayerForRemoveFromMap; } }

    public static BaseGameLogic Instance { get { return instance; } }

    private EGameState state;
    private EGameState prevState;

    public EGameState State
    {
        get
        {
            return state;
        }

        // prevState changes only on a real transition, so assigning the current state again keeps
        // the earlier previous state.
        set
        {
            if (state != value)
            {
                prevState = state;
                state = value;
            }
        }
    }

    public EGameState PrevState
    {
        get
        {
            return prevState;
        }
    }

    public int AllCharactersInGameCount { get { return _allCharactersInGame.Count; } }

    /// <summary>
    /// Entities without a Collider are not registered and cannot be found by GetGameEntity. A
    /// duplicate ID is logged and then overwritten with the new entity.
    /// </summary>
    protected void AddGameEntity(GameEntity ge)
    {
        var collider = ge.GetComponent<Collider>();
        if (collider != null)
        {
            var instanceId = collider.GetInstanceID();

            if (ge is CharacterController)
            {
                if (_allCharactersInGame.ContainsKey(instanceId))
                    Debug.LogError("ERROR: BaseGameLogic: check situation, gameEntity already contains it instanceID");
                _allCharactersInGame[instanceId] = ge;
            }
            else
            {
                if (_allOtherGameEntitiesInGame.ContainsKey(instanceId))
                    Debug.LogError("ERROR: BaseGameLogic: check situation, gameEntity already contains it instanceID");
                _allOtherGameEntitiesInGame[instanceId] = ge;
            }
        }
    }

    protected void RemoveGameEntity(GameEntity ge)
    {
        var collider = ge.GetComponent<Collider>();
        if (collider != null)
        {
            if (ge is CharacterController)
                _allCharactersInGame.Remove(collider.GetInstanceID());
            else
                _allOtherGameEntitiesInGame.Remove(collider.GetInstanceID());
        }
    }

    /// <summary>
    /// Searches characters first, then other entities; returns null when the collider belongs to
    /// neither.
    /// </summary>
    public static GameEntity GetGameEntity(Collider collider)
    {
        GameEntity resGameEntity = null;
        instance._allCharactersInGame.TryGetValue(collider.GetInstanceID(), out resGameEntity);

        if (resGameEntity == null)
            instance._allOtherGameEntitiesInGame.TryGetValue(collider.GetInstanceID(), out resGameEntity);

        return resGameEntity;
    }

    [SerializeField] protected GameWorldGenerator gameWorldGenerator;
    [SerializeField] protected Transform mapObjectTransform;

    private static GameCameraController gameCameraController;

    /// <summary>
    /// Looked up lazily on first access and cached in the static field.
    /// </summary>
    public static GameCameraController GameCameraController { get { if (gameCameraController == null) gameCameraController = FindObjectOfType<GameCameraController>(); return gameCameraController; } }

    int countKilledZombies;

    private void Awake()
    {
        // A second instance only logs; the first stays the singleton.
        if (instance != null)
            Debug.LogError("ERROR: More then one of BaseGameLogic");
        else
            instance = this;
    }

    private float passedGameTime;

    [SerializeField] protected GameObject playerPrefab;
    public static GameEntity GetPlayer()
    {
        return instance ? instance.playerCharacterController : null;
    }

    public static float GetPassedGameTime()
    {
        return instance.passedGameTime;
    }

    public static bool IsNormalOrientation
    {
        get
        {
            // Reduces to: true when the OS reports normal orientation, or when the "SaveBattery"
            // preference equals 1.
            return (OSInfo.IsNormalOrientation || (!OSInfo.IsNormalOrientation && PlayerPrefsManager.GetInt("SaveBattery", 0, true) == 1));
        }
    }

    void Start()
    {
        EventsManager.AddSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
        EventsManager.AddSimpleDelegate(EGameEvent.OnGameEntitySpawn, OnGameEntitySpawn);
        EventsManager.AddSimpleDelegate(EGameEvent.OnEnemyDead, OnEnemyDead);
        EventsManager.AddSimpleDelegate(EGameEvent.OnRemoveEnemy, OnRemoveEnemy);
        EventsManager.AddSimpleDelegate(EGameEvent.OnSoundToggle, OnSoundToggle);
        EventsManager.AddSimpleDelegate(EGameEvent.OnDestroyPickupableObject, OnDestroyPickupableObject);

        // Captured before any kill can raise the serialized chance, so resets return to the value
        // set in the inspector.
        baseChanceDropPermanentPerk = chanceDropPermanentPerk;

        AnalyticsManager.Init();

        FB.Init(null, null, null);

        // Puts the game in the prepare state and points the camera at the spawn entity before any
        // round starts.
        OnPrepareGame();

        AdvertiseManager.Init();

        GameCameraController.SetTarget(gameWorldGenerator.GetPlayerSpawnEntity());

        // Scores are loaded now if Game Center is already initialised; otherwise loading waits for
        // the authentication callback.
        if (GameCenterManager.IsInited)
        {
            GameCenterManager.onGameCenterScoresLoaded += OnGameCenterScoresLoaded;
            GameCenterManager.LoadScores();
        }
        else
        {
            GameCenterManager.onGameCenterAuthenticateCompleted += OnGameCenterAuthenticateCompleted;
        }
    }

    void OnGameCenterAuthenticateCompleted()
    {
        // Unsubscribes itself so this runs only once per authentication.
        GameCenterManager.onGameCenterAuthenticateCompleted -= OnGameCenterAuthenticateCompleted;

        GameCenterManager.onGameCenterScoresLoaded += OnGameCenterScoresLoaded;
        GameCenterManager.LoadScores();

        // Reports the local top score when it differs from the value stored under
        // PLAYERPREFS_INIT_TOP_SCORE.
        if (PlayerPrefsManager.GetInt(PLAYERPREFS_INIT_TOP_SCORE, 0, true) != PlayerData.Instance.TopScore)
        {
            GameCenterManager.ReportScore(PlayerData.Instance.TopScore);
        }
    }

    /// <summary>
    /// Reconciles the scores: a higher remote score is adopted locally, and a missing or lower
    /// remote score is replaced by reporting the local one. Equal scores leave both unchanged.
    /// </summary>
    void OnGameCenterScoresLoaded()
    {
        GameCenterManager.onGameCenterScoresLoaded -= OnGameCenterScoresLoaded;
        var achievedDataScore = GameCenterManager.GetScoreData(Social.localUser.id);

        if (achievedDataScore != null && achievedDataScore.value > PlayerData.Instance.TopScore)
        {
            PlayerData.Instance.SetTopScore((int)achievedDataScore.value);
        }
        else if (achievedDataScore == null || (achievedDataScore != null && achievedDataScore.value < PlayerData.Instance.TopScore))
        {
            GameCenterManager.ReportScore(PlayerData.Instance.TopScore);
        }
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
        // The handler is on a static event, so it must be removed when this object is destroyed.
        GameCenterManager.onGameCenterAuthenticateCompleted -= OnGameCenterAuthenticateCompleted;
    }

    void Update()
    {
        DoUpdate();
    }

    void OnOpenSettings()
    {
        State = EGameState.settings;
    }

    void OnOpenFreeGift()
    {
        State = EGameState.freeGift;
    }

    void OnOpenLottery()
    {
        State = EGameState.lottery;
    }

    void OnOpenTOP()
    {
        State = EGameState.top;
    }

    void OnGameResume()
    {
        State = EGameState.resume;
    }

    public PlayerCharacterController PlayerCharacterController {get {return playerCharacterController;}}

    private PlayerCharacterController playerCharacterController = null;

    /// <summary>
    /// The player is set up before the events fire, so listeners receive the new controller after
    /// Setup has run. It also marks the current skin in preferences and moves the camera target
    /// onto the player.
    /// </summary>
    public void SpawnPlayer()
    {
        SpawnPlayer(ref playerCharacterController, gameWorldGenerator.GetPlayerSpawnPosition(), playerPrefab);
        playerCharacterController.Setup();
        PlayerPrefsManager.SetInt(string.Format("gameNewSkin{0}", PlayerData.Instance.SkinId), 1, true, true);
        GameCameraController.SetTarget(playerCharacterController);

        EventsManager.Fire(EGameEvent.OnPlayerSpawn, playerCharacterController);
        EventsManager.Fire(EGameEvent.OnPlayerDataChanged, playerCharacterController.PlayerCharacterData);
    }

    /// <summary>
    /// Starts a fresh round: it resets the kill counter and game time and restores timeScale in
    /// case a pause left it at 0.
    /// </summary>
    void OnGameStarted()
    {
        AnalyticsManager.LogButtonClick("Start Game", string.Empty);

        State = EGameState.game;
        countKilledZombies = 0;
        
        Time.timeScale = 1;
        passedGameTime = 0;

        startRoundTime = Time.time;

        // Only character entities are destroyed and cleared here; non-character entities stay
        // registered.
        foreach (var gameEntity in _allCharactersInGame.Values)
        {
            Destroy(gameEntity.gameObject);
        }
        _allCharactersInGame.Clear();

        SpawnPlayer();
    }

    /// <summary>
    /// Destroys any previous player first. The new player is parented to the map transform, so
    /// spawnPosition is relative to the map.
    /// </summary>
    void SpawnPlayer(ref PlayerCharacterController playerCtrl, Vector3 spawnPosition, GameObject playerObject)
    {
        if (playerCtrl != null)
        {
            Destroy(playerCtrl.gameObject);
        }

        GameObject player = Instantiate(playerObject);
        player.transform.parent = mapObjectTransform;
        player.transform.localPosition = spawnPosition;
        playerCtrl = player.GetComponent<PlayerCharacterController>();
    }

    void UpdateCountPlayedGames()
    {
        // Increments the stored count, reporting analytics only on milestones: for example the
        // 10th game reports 10 and the 11th reports nothing.
        var currPlayedGames = PlayerPrefsManager.GetInt("playedGames", 0, true) + 1;
        switch (currPlayedGames)
        {
            case 1:
            case 10:
            case 25:
            case 50:
            case 100:
                AnalyticsManager.OnPlayedGames(currPlayedGames);
                break;
        }
        PlayerPrefsManager.SetInt("playedGames", currPlayedGames, true, true);
    }

    void OnGameStateChanged(System.Object eventDesc)
    {
        GameStateChangedEvent eventParams = (GameStateChangedEvent)eventDesc;

        switch (eventParams.NewState)
        {
            case EGameState.pause:
                OnPauseGame();
                break;
            // Entering game from pause resumes the round; entering it from any other state starts
            // a new one.
            case EGameState.game:
                {
                    if (eventParams.OldState == EGameState.pause)
                    {
                        OnResumeGame();
                    }
                    else
                    {
                        OnGameStarted();
                    }
                }
                break;
            case EGameState.prepare:
                {
                    OnPrepareGame();
                }
                break;
            case EGameState.endGame:
                {
                    // Writes the field directly, so prevState is not updated here.
                    state = EGameState.endGame;

                    UpdateCountPlayedGames();
                }
                break;
            case EGameState.settings:
                {
                    OnOpenSettings();
                }
                break;
            case EGameState.resume:
                {
                    OnGameResume();
                }
                break;
            case EGameState.freeGift:
                {
                    OnOpenFreeGift();
                }
                break;
            case EGameState.lottery:
                {
                    OnOpenLottery();
                }
                break;
            case EGameState.top:
                {
                    OnOpenTOP();
                }
                break;
            default:
                Debug.LogError("ERROR: BaseGameLogic: add logic, state = " + eventParams.NewState.ToString());
                break;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only going to the background during play sends a pause; returning leaves the game
        // paused.
        if (State == EGameState.game 
            || State == EGameState.resume)
        {
            if (pauseStatus)
            {
                EventsManager.FireImmediate(EGameEvent.OnGameStateChanged, new GameStateChangedEvent(EGameState.pause, EGameState.game, true));
            }
        }
    }

    void OnPauseGame()
    {
        // Only pauses from the game state. A timeScale of 0 makes Time.deltaTime zero, so
        // passedGameTime also stops.
        if (State == EGameState.game)
        {
            State = EGameState.pause;
            Time.timeScale = 0f;
        }
    }

    void OnGameEntitySpawn(System.Object spawnObject)
    {
        SpawnEntityEvent eventParams = (SpawnEntityEvent)spawnObject;
        // Only characters and barriers are registered for collider lookup.
        if (eventParams.result is CharacterController || eventParams.result is BarrierController)
            AddGameEntity(eventParams.result);

        if (eventParams.result is EnemyCharacterController)
        {
            EnemyCharacterController newEnemy = (EnemyCharacterController)eventParams.result;
            SpawnerController spawner = eventParams.spawnerController;

            // Enemies are given the player as their target and the spawner's parent transform.
            newEnemy.Setup(playerCharacterController, spawner.ParentTransformForSpawned);
        }
    }

    void OnDestroyPickupableObject(System.Object eventDesc)
    {
        hasPicableObjectOnScene = false;
    }

    void OnResumeGame()
    {
        State = EGameState.game;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Reached from DoUpdate on death. Switching the state to endGame stops DoUpdate from calling
    /// this again in later frames.
    /// </summary>
    public void EndGame()
    {
        AnalyticsManager.LogEndGameTime((int)passedGameTime);
        AnalyticsManager.LogEndGameScore(playerCharacterController.PlayerCharacterData.score);
        PlayerData.Instance.CountPlayedGames += 1;

        // The event is built before State changes, so its old state is the state the game ended
        // from.
        GameStateChangedEvent param = new GameStateChangedEvent(EGameState.endGame, state, true);
        State = EGameState.endGame;

        Invoke("CallSaveGIF", 2f);

        EventsManager.Fire(EGameEvent.OnGameStateChanged, param);
        EventsManager.Fire(EGameEvent.OnPlayerDataChanged, playerCharacterController.PlayerCharacterData);
    }

    void CallSaveGIF()
    {
    }

    /// <summary>
    /// Unregistering frees a character slot for CanSpawnCharacter.
    /// </summary>
    void OnRemoveEnemy(System.Object eventDesc)
    {
        EnemyCharacterController enemyCharacterController = (EnemyCharacterController)eventDesc;
        RemoveGameEntity(enemyCharacterController);
    }

    void OnEnemyDead(System.Object eventDesc)
    {
        EnemyCharacterController enemyCharacterController = (EnemyCharacterController)eventDesc;
        // Only enemies flagged as killed count toward the score and the analytics milestones;
        // other removals are ignored here.
        if (enemyCharacterController.IsKilled)
        {
            countKilledZombies += 1;
            // Analytics fire only at the listed counts, for example the 20th kill but not the
            // 21st.
            switch (countKilledZombies)
            {
                case 1:
                case 5:
                case 10:
                case 20:
                case 50:
                case 100:
                case 200:
                case 500:
                    AnalyticsManager.OnKilledZombie(countKilledZombies);
                    break;
            }

            playerCharacterController.AddScore(enemyCharacterController.Score);
        }
    }

    void OnPrepareGame()
    {
        State = EGameState.prepare;
    }

    /// <summary>
    /// Virtual hook run every frame from Update.
    /// </summary>
    protected virtual void DoUpdate()
    {
        if (State == EGameState.game)
        {
            // The world moves worldMovementSpeed units per second; at speed 1 and 60 fps that is
            // about 0.0167 per frame. passedGameTime drives the drop-table windows.
            gameCameraController.MoveBoundsForward(Time.deltaTime * worldMovementSpeed);
            passedGameTime += Time.deltaTime;
        }

        // The death check also runs while paused, so a player who reaches zero health while paused
        // still ends the game.
        if (State == EGameState.game || State == EGameState.pause)
        {
            if (playerCharacterController != null && playerCharacterController.PlayerCharacterData.Health <= 0f)
            {
                EndGame();
            }
        }
    }

    public void OnSoundToggle(System.Object eventDesc)
    {
        // Subtracting from 1 swaps the volume between 0 and 1: music at 1 becomes 0 and is logged
        // as "Sound off". A fractional 0.3 would become 0.7 and be logged as "Sound on".
        AudioManager.MusicVolume = 1f - AudioManager.MusicVolume;
        AudioManager.SfxVolume = 1f - AudioManager.SfxVolume;

        if (AudioManager.MusicVolume > 0.5f)
        {
            AnalyticsManager.LogButtonClick("Sound on", string.Empty);
        }
        else
        {
            AnalyticsManager.LogButtonClick("Sound off", string.Empty);
        }

        // Listeners are told about the change before the new settings are saved.
        EventsManager.Fire(EGameEvent.OnGameSettingsChanged, null);
        PlayerData.Instance.SavePlayerSettings();
    }
}
