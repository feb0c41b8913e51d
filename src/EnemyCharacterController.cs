/*
 * Runs one enemy's life on top of the base character controller. Setup prepares it for each spawn.
 * DoUpdate then steers its NavMeshAgent toward the AI's movement target, and the AI's state
 * changes are turned into animator parameters. TakeDamage lowers a per-life copy of the zombie
 * data. Once the AI reports the die state, OnZombieKilled sets up any spawners to run on death and
 * plays the death effects. OnEnemyDead is then fired once, either by the animation event or by a
 * 20-second timer. The matching OnEnemyDead handler starts the coroutine that sinks the body and
 * removes the enemy, and crowding shortens that wait.
 */
using UnityEngine;

public class EnemyCharacterController : CharacterController
{
  [SerializeField] protected BaseEnemyAI enemyAI;
  [SerializeField] protected NavMeshAgent navMeshAgent;
  [SerializeField] protected AudioClip attackAudioClip;
  [SerializeField] protected AudioSource enemyAudioSource;
  [SerializeField] protected ParticleSystem bloodSpotParticleSystem;
  [SerializeField] protected ParticleSystem bloodPlumeParticleSystem;
  [SerializeField] protected Transform meshGroupTransform;
  /// <summary>
  /// OnZombieKilled may overwrite this with a random entity from BaseGameLogic when the chance roll
  /// fails, and Setup does not restore it, so the replacement carries over to later lives.
  /// </summary>
  public GameEntity spawnedEntityOnDead;
  /// <summary>
  /// When true, RemoveSelfFromScene skips the delay and the sinking. DoUpdate sets it for enemies
  /// that are too far away, and Setup clears it.
  /// </summary>
  [SerializeField] protected bool isRemovingImmediate;
  private bool isKilled;
  /// <summary>
  /// Makes OnEnemyDead fire only once per life, even though both the animation event and the timer
  /// call OnDeadAnimationFinished. Setup clears it.
  /// </summary>
  private bool isEnemyDeadCalled;
  private Animator animator;
  private EnemyUIEventListener enemyUIEventListener;
  private System.Collections.Generic.List<Renderer> renderers;
  /// <summary>
  /// Time of the last SetDestination call, used with setDestinationPeriod to limit how often paths
  /// are requested.
  /// </summary>
  private float lastSetDestinationTime;
  /// <summary>
  /// Radius the agent eases toward in DoUpdate. The matching distance entry in
  /// SetupDistanceObstacleAvoidanceType chooses it.
  /// </summary>
  private float targetNavMeshAgentRadius;
  /// <summary>
  /// Kept so that Setup and DoAwake can stop a removal that is still running when the enemy is
  /// reused.
  /// </summary>
  private Coroutine removeSelfFromSceneCoroutine;

  private Vector3 spawnPosition = Vector3.zero;
  public Vector3 SpawnPosition
  {
    get
    {
      return this.spawnPosition;
    }
    set
    {
      this.spawnPosition = value;
    }
  }

  public bool IsKilled
  {
    get
    {
      return this.isKilled;
    }
  }

  protected EnemyUIEventListener EnemyUIEventListener
  {
    get
    {
      // Fetched lazily from the animator's object when SelectRandomSkin did not supply one. It
      // stays null while there is no animator, and the lookup is retried on every access.
      this.enemyUIEventListener = this.enemyUIEventListener == null && this.animator != null ? this.animator.GetComponent<EnemyUIEventListener>() : this.enemyUIEventListener;
      return this.enemyUIEventListener;
    }
  }

  protected System.Collections.Generic.List<Renderer> Renderers
  {
    get
    {
      // The list is rebuilt when it is null or empty, so an enemy with no child renderers rescans
      // on every access.
      this.renderers = this.renderers == null || this.renderers.Count == 0 ? new System.Collections.Generic.List<Renderer>(this.GetComponentsInChildren<Renderer>()) : this.renderers;
      return this.renderers;
    }
  }

  [SerializeField]
  protected System.Collections.Generic.List<Transform> skins = new System.Collections.Generic.List<Transform>();
  [SerializeField]
  protected System.Collections.Generic.List<AudioClip> idleAudioClips = new System.Collections.Generic.List<AudioClip>();
  [SerializeField]
  protected Vector3 attackPosition = Vector3.zero;
  [SerializeField]
  [UnityEngine.Range(0.0f, 1f)]
  protected float playRandomIdleAudioClipProbability = 0.05f;
  [SerializeField]
  protected float setDestinationPeriod = 1f;
  private Vector3 lastMovementTarget = Vector3.zero;
  private Vector3 movementTarget = Vector3.zero;
  [SerializeField]
  protected Vector3 meshGroupTransformDefaultPosition = Vector3.zero;

  public float DestinationPeriod
  {
    get
    {
      return this.setDestinationPeriod;
    }
    set
    {
      this.setDestinationPeriod = value;
    }
  }

  [SerializeField]
  protected ZombieCharacterData zombieData = new ZombieCharacterData();

  public ZombieCharacterData ZombieData
  {
    get
    {
      return this.zombieData;
    }
    set
    {
      this.zombieData = value;
    }
  }

  /// <summary>
  /// Clone of zombieData made in Setup. TakeDamage lowers Health on this instance, and speed,
  /// attack, score and DamagePeriod are read from it.
  /// </summary>
  private ZombieCharacterData currentZombieData = new ZombieCharacterData();
  [SerializeField]
  private float chanceForSpawnEntityOnDead = 100f;
  [SerializeField]
  private int maxCountSpawnedEntityOnDead = 1;
  [SerializeField]
  private int minCountSpawnedEntityOnDead = 1;
  private SpawnerController selfOnDeadSpawner;
  private Transform ParentTranfromForSpawn { get; set; }

  /// <summary>
  /// Object stack handed to the spawner created on death.
  /// </summary>
  private GameEntityStack stack = new GameEntityStack();

  public int Score
  {
    get
    {
      return this.currentZombieData.Score;
    }
  }

  /// <summary>
  /// Order matters here. The pending death timer and removal coroutine are cancelled first so they
  /// cannot remove the newly respawned enemy. The transform is moved to the spawn point before the
  /// agent is re-enabled and sent there, so it does not resume the old path.
  /// </summary>
  public void Setup(GameEntity target, Transform parentTranfromForSpawn)
  {
	  this.CancelInvoke("OnDeadAnimationFinished");
	  
	  if ( this.removeSelfFromSceneCoroutine != null )
		  this.StopCoroutine(this.removeSelfFromSceneCoroutine);
	  
	  currentZombieData = (ZombieCharacterData)zombieData.Clone();
	  this.characterData = this.currentZombieData;
	  
	  enemyAI.SetTarget(target);
	  
	  ParentTranfromForSpawn = parentTranfromForSpawn;
	  
	  meshGroupTransform.localPosition = this.meshGroupTransformDefaultPosition;
	  
	  this.CachedCollider.enabled = true;
	  
	  Transfrom.position = this.spawnPosition;
	  
	  if ( this.navMeshAgent )
	  {
		  this.navMeshAgent.enabled = true;
		  this.navMeshAgent.SetDestination(this.spawnPosition);
	  }
	  this.isRemovingImmediate = false;
	  this.isEnemyDeadCalled = false;
	  this.isKilled = false;
	  // Restores fast turning, because OnZombieKilled set angular speed to 0.
	  this.navMeshAgent.angularSpeed = 10000f;
	  
	  if ( this.bloodSpotParticleSystem )
	  {
		  // Clears the previous death's blood and restarts the plume that OnZombieKilled stopped.
		  this.bloodSpotParticleSystem.Clear();
	  }
	  if ( this.bloodPlumeParticleSystem )
	  {
		  this.bloodPlumeParticleSystem.Play();
	  }
	  // Without an animator the "dead" flag is simply left as it was.
	  if ( ! this.animator )
		  return;
	  this.animator.SetBool("dead", false);
  }

  protected override void DoAwake()
  {
    base.DoAwake();
    
    if ( this.removeSelfFromSceneCoroutine != null )
      this.StopCoroutine(this.removeSelfFromSceneCoroutine);
    
    // Resets the mesh offset that RemoveSelfFromScene lowered by 2 units.
    this.meshGroupTransform.localPosition = this.meshGroupTransformDefaultPosition;
    this.enemyAI = this.GetComponent<BaseEnemyAI>();
    this.enemyAI.ParentCtrl = this;
    // Points the base character data at the per-life copy before the first Setup runs.
    this.characterData = this.currentZombieData;
    // Backdates the last path request by 0.6 to 1.4 periods to stagger the first SetDestination.
    // With a period of 1 and a factor of 0.8, the first request comes 0.2 s later; any factor of 1
    // or more makes it immediate.
    this.lastSetDestinationTime = Time.time - this.setDestinationPeriod * Random.Range(0.6f, 1.4f);
    // The agent's starting radius is the target until an avoidance entry picks another.
    this.targetNavMeshAgentRadius = this.navMeshAgent.radius;
    this.SelectRandomSkin();
  }

  /// <summary>
  /// Picks one skin uniformly, takes its Animator and UI listener, and deactivates all the other
  /// skins. It is called only from DoAwake, so the skin stays the same each time the enemy is
  /// reused.
  /// </summary>
  private void SelectRandomSkin()
  {
    if ( this.skins.Count > 0 )
    {
      Transform randomSkinTransform = this.skins[Random.Range(0, this.skins.Count)];
      if ( randomSkinTransform )
      {
        this.animator = randomSkinTransform.GetComponent<Animator>();
        this.enemyUIEventListener = randomSkinTransform.GetComponent<EnemyUIEventListener>();
        foreach ( Transform skin in this.skins )
        {
          if ( skin != randomSkinTransform )
            NGUITools.SetActive(skin.gameObject, false);
        }
        NGUITools.SetActive(randomSkinTransform.gameObject, true);
      }
      else
        Debug.LogError("ERROR: EnemyCharacterController: randomSkinTransform is NULL!");
    }
    else
      Debug.LogError("ERROR: EnemyCharacterController: skins list is empty!");
  }

  /// <summary>
  /// OnEnemyDead and OnGameEntitySpawn are global events, and their handlers check that the event
  /// belongs to this enemy. onEnemyStateChanged is assigned rather than added, so it replaces any
  /// earlier handler. The dead-animation hook exists only when the chosen skin has a listener.
  /// </summary>
  protected override void SetupAllEventsListeners()
  {
    base.SetupAllEventsListeners();
    EventsManager.AddSimpleDelegate(EGameEvent.OnEnemyDead, this.OnEnemyDeadFinished);
    EventsManager.AddSimpleDelegate(EGameEvent.OnGameEntitySpawn, this.OnGameEntitySpawn);
    EventsManager.AddSimpleDelegate(EGameEvent.OnEnemyStateChanged, this.OnEnemyStateChanged);
    EventsManager.AddSimpleDelegate(EGameEvent.OnGameStateChanged, this.OnGameStateChanged);
    this.enemyAI.onEnemyStateChanged = this.OnEnemyStateChanged;
    this.enemyAI.onAttackFinished += this.OnEnemyAttackFinished;
    if ( ! this.EnemyUIEventListener )
      return;
    this.EnemyUIEventListener.onDeadAnimationFinishedDelegates += this.OnDeadAnimationFinished;
  }

  /// <summary>
  /// Must mirror SetupAllEventsListeners exactly, so that the same delegates are removed.
  /// </summary>
  protected override void RemoveAllEventsListeners()
  {
    base.RemoveAllEventsListeners();
    EventsManager.RemoveSimpleDelegate(EGameEvent.OnEnemyDead, this.OnEnemyDeadFinished);
    EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameEntitySpawn, this.OnGameEntitySpawn);
    EventsManager.RemoveSimpleDelegate(EGameEvent.OnEnemyStateChanged, this.OnEnemyStateChanged);
    EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameStateChanged, this.OnGameStateChanged);
    this.enemyAI.onEnemyStateChanged = null;
    this.enemyAI.onAttackFinished -= this.OnEnemyAttackFinished;
    if ( ! this.EnemyUIEventListener )
      return;
    this.EnemyUIEventListener.onDeadAnimationFinishedDelegates -= this.OnDeadAnimationFinished;
  }

  /// <summary>
  /// Maps the AI state onto animator parameters. In the run state, being within 0.1 units of the
  /// target counts as arrived: speed and walk offset are zeroed. Otherwise the walk offset gets a
  /// random phase the first time and speed follows the data. The eating state disables the agent,
  /// and the die state starts the death sequence.
  /// </summary>
  private void EnemyStateChanged()
  {
    switch ( this.enemyAI.EnemyState )
    {
      case BaseEnemyAI.EEnemyState.run:
        if ( ! this.animator || ! this.animator.isInitialized )
          break;
        this.movementTarget = this.enemyAI.Target ? this.enemyAI.Target.GetPosition() : this.Transfrom.position;
        float magnitude = (this.movementTarget - this.Transfrom.position).magnitude;
        if ( this.enemyAI.EnemyState == BaseEnemyAI.EEnemyState.run && magnitude > 0.1f )
        {
          if ( this.animator.GetFloat("walkCycleOffset") == 0.0f )
            this.animator.SetFloat("walkCycleOffset", Random.Range(0.1f, 1f));
          this.animator.SetFloat("speed", this.currentZombieData.speed.Value);
          break;
        }
        this.animator.SetFloat("speed", 0.0f);
        this.animator.SetFloat("walkCycleOffset", 0.0f);
        break;
      case BaseEnemyAI.EEnemyState.eating:
        if ( ! this.animator || ! this.animator.isInitialized )
          break;
        this.animator.SetBool("eating", true);
        this.navMeshAgent.enabled = false;
        break;
      case BaseEnemyAI.EEnemyState.die:
        this.isKilled = true;
        this.OnZombieKilled();
        break;
      case BaseEnemyAI.EEnemyState.stopped:
        if ( ! this.animator || ! this.animator.isInitialized )
          break;
        this.animator.SetFloat("speed", 0.0f);
        this.animator.SetFloat("walkCycleOffset", 0.0f);
        break;
    }
  }

  private void OnEnemyStateChanged()
  {
    this.EnemyStateChanged();
  }

  /// <summary>
  /// Handler for the global state-change event. In the run state it takes the movement target from
  /// the sender's target, then applies the same mapping as above.
  /// </summary>
  private void OnEnemyStateChanged(object eventDesc)
  {
    BaseEnemyAI baseEnemyAi = (BaseEnemyAI) eventDesc;
    if ( ! baseEnemyAi )
      return;
    if ( this.enemyAI.EnemyState == BaseEnemyAI.EEnemyState.run )
      this.movementTarget = baseEnemyAi.Target.GetPosition();
    this.EnemyStateChanged();
  }

  /// <summary>
  /// Pausing mutes the enemy by disabling its AudioSource. endGame leaves the source as it is.
  /// </summary>
  private void OnGameStateChanged(object eventDesc)
  {
    switch ( ((GameStateChangedEvent) eventDesc).NewState )
    {
      case EGameState.pause:
        this.enemyAudioSource.enabled = false;
        break;
      case EGameState.game:
        this.enemyAudioSource.enabled = true;
        break;
      case EGameState.endGame:
        break;
    }
  }

  /// <summary>
  /// Damage is ignored once the AI is in the die state. Health stops at 0: health 30 and damage 50
  /// gives 0, and health 50 and damage 20 gives 30. At 0 the collider is disabled so no further
  /// hits register, and the AI is told the enemy was killed.
  /// </summary>
  public override void TakeDamage(int damage)
  {
    base.TakeDamage(damage);
    if ( this.enemyAI.EnemyState == BaseEnemyAI.EEnemyState.die )
      return;
    this.currentZombieData.Health = this.currentZombieData.Health > damage ? this.currentZombieData.Health - damage : 0;
    this.enemyAI.OnTakeDamage(damage);
    if ( this.currentZombieData.Health > 0 )
      return;
    this.CachedCollider.enabled = false;
    this.enemyAI.OnKilled();
  }

  /// <summary>
  /// Spawns between min and max entities, both inclusive, at 0.1 s intervals. It runs only when the
  /// chance roll succeeds; the fallback branch keeps the default spawn description.
  /// </summary>
  private void SpawnFromSelf()
  {
    this.selfOnDeadSpawner.spawnDesc.maxSpawnCount = Random.Range(this.minCountSpawnedEntityOnDead, this.maxCountSpawnedEntityOnDead + 1);
    this.selfOnDeadSpawner.spawnDesc.intervalTime = 0.1f;
  }

  /// <summary>
  /// Creates a spawner under ParentTranfromForSpawn, so Setup must have run first. The spawner is
  /// kept in selfOnDeadSpawner so OnGameEntitySpawn can recognise what it produces.
  /// </summary>
  private void SetupSpawnerFromSelf()
  {
    this.selfOnDeadSpawner = NGUITools.AddChild<SpawnerController>(this.ParentTranfromForSpawn.gameObject);
    this.selfOnDeadSpawner.spawnDesc = SpawnDesc.CreateDefaultSpawn();
    this.selfOnDeadSpawner.prototypeCtrl = this.spawnedEntityOnDead;
    this.selfOnDeadSpawner.Setup(this.stack, null, this.ParentTranfromForSpawn, this.Transfrom.position, null);
    this.selfOnDeadSpawner.transform.position = this.GetPosition();
  }

  protected void OnZombieKilled()
  {
    this.isKilled = true;
    this.navMeshAgent.enabled = false;
    // The child enemy spawner gets a clone of the prototype's zombie data and the object stack
    // that BaseGameLogic keeps under the prototype's Name.
    if ( this.currentZombieData.spawnedZombieOnDead != null )
    {
      Debug.Log("zombie has spawner!");
      EnemiesSpawnerController enemiesSpawnerController = NGUITools.AddChild<EnemiesSpawnerController>(this.ParentTranfromForSpawn.gameObject);
      enemiesSpawnerController.spawnDesc = this.currentZombieData.spawnDesc;
      enemiesSpawnerController.prototypeCtrl = this.currentZombieData.spawnedZombieOnDead;
      enemiesSpawnerController.Setup((ZombieCharacterData) ((EnemyCharacterController) this.currentZombieData.spawnedZombieOnDead).zombieData.Clone(), BaseGameLogic.Instance.enemisObjectsStacks[enemiesSpawnerController.prototypeCtrl.Name], new ZombieSpawnChecker(), this.ParentTranfromForSpawn, this.Transfrom.position, null);
      enemiesSpawnerController.transform.position = this.GetPosition();
    }
    // A successful roll spawns the configured entity. Otherwise the game logic may supply a random
    // entity, and only the spawner is set up for it.
    if ( this.spawnedEntityOnDead != null && Random.Range(0, GameConstants.maxPercentForRandomRande) < this.chanceForSpawnEntityOnDead )
    {
      			this.SetupSpawnerFromSelf();
      this.SpawnFromSelf();
    }
    else
    {
      this.spawnedEntityOnDead = BaseGameLogic.Instance.GetRandomSpawnEntityByDead();
      if ( this.spawnedEntityOnDead != null )
      {
        this.SetupSpawnerFromSelf();
      }
    }
    // With an animator, the death animation plays and the agent is frozen. The 20-second Invoke
    // still fires OnEnemyDead if no animation event arrives. Without an animator the event fires
    // at once.
    if ( this.animator )
    {
      if ( this.bloodSpotParticleSystem )
      {
        this.bloodSpotParticleSystem.Clear();
        this.bloodSpotParticleSystem.Play();
      }
      if ( this.bloodPlumeParticleSystem )
      {
        this.bloodPlumeParticleSystem.Stop();
      }
      this.animator.SetBool("dead", true);
      this.navMeshAgent.angularSpeed = 0.0f;
      this.navMeshAgent.speed = 0.0f;
      this.Invoke("OnDeadAnimationFinished", 20f);
    }
    else
      this.OnDeadAnimationFinished();
  }

  /// <summary>
  /// Cancels the fallback timer. Together with isEnemyDeadCalled, this makes a second call, from
  /// the timer or from the animation, do nothing.
  /// </summary>
  public void OnDeadAnimationFinished()
  {
    this.CancelInvoke("OnDeadAnimationFinished");
    if ( this.isEnemyDeadCalled )
      return;
    EventsManager.FireImmediate(EGameEvent.OnEnemyDead, this);
    this.isEnemyDeadCalled = true;
  }

  private void OnEnemyAttackFinished()
  {
    if ( ! this.enemyAI )
    {
      Debug.LogError("ERROR: EnemyCharacterController: enemyAI is NULL");
    }
    else if ( this.currentZombieData != null )
    {
      if ( this.animator && this.animator.isInitialized )
      {
        // Scales the clip so it fits the damage period. An animation of 1.5 s with a period of 3 s
        // gives a damage speed of 0.5.
        float damageSpeed = this.animator.GetFloat("damageAnimDuration") / this.currentZombieData.DamagePeriod;
        this.animator.SetFloat("speed", 0.0f);
        this.animator.SetFloat("damageSpeed", damageSpeed);
        this.animator.SetTrigger("damage");
        if ( this.attackAudioClip )
        {
          this.enemyAudioSource.volume = AudioManager.SfxVolume;
          this.enemyAudioSource.PlayOneShot(this.attackAudioClip);
        }
      }
      if ( this.enemyAI.Target )
      {
        if ( this.currentZombieData.attack != null )
        {
          // The float attack value is truncated to an int. The event carries the target position
          // raised by attackPosition.y and the direction from the target toward this enemy.
          this.enemyAI.Target.TakeDamage((int) this.currentZombieData.attack.Value);
          PlayerTakeDamageDesc eventDesc = new PlayerTakeDamageDesc((this.enemyAI.Target.Transfrom.position + Vector3.up * this.attackPosition.y), this.Transfrom.position - this.enemyAI.Target.Transfrom.position, this.enemyAI.Target);
          EventsManager.Fire(EGameEvent.OnPlayerTakeDamage, eventDesc);
        }
        else
          Debug.LogError("ERROR: EnemyCharacterController: currentZombieData.attack is NULL");
      }
      else
        Debug.LogError("ERROR: EnemyCharacterController: enemyAI.Target is NULL");
    }
    else
      Debug.LogError("ERROR: EnemyCharacterController: currentZombieData is NULL");
  }

  /// <summary>
  /// Reacts only to this enemy's own death, and only while it is active. The removal timings shrink
  /// as the scene fills up.
  /// </summary>
  private void OnEnemyDeadFinished(object eventDesc)
  {
    EnemyCharacterController characterController = (EnemyCharacterController) eventDesc;
    if ( characterController != this || ! NGUITools.GetActive(this.gameObject) )
      return;
    // crowdRatio is the character count over two thirds of the maximum. With a maximum of 30 and
    // 10 characters the ratio is about 0.5, so the delays become 1, 3.5 and 1. From about 20
    // characters on, all three are 0.
    float crowdRatio = BaseGameLogic.Instance.AllCharactersInGameCount / (BaseGameLogic.Instance.MaxSpawnedCharacters * 0.666f);
    this.removeSelfFromSceneCoroutine = this.StartCoroutine(this.RemoveSelfFromScene(2f * Mathf.Clamp01(1f - crowdRatio), 7f * Mathf.Clamp01(1f - crowdRatio), 2f * Mathf.Clamp01(1f - crowdRatio)));
  }

  /// <summary>
  /// Handles only money dropped by this enemy's own death spawner. The coin is moved to the enemy's
  /// position in its parent's space, then tweened for 0.5 s along an arc rising 5 units. It lands
  /// within ±2 units on x and z of where the spawner first placed it.
  /// </summary>
  private void OnGameEntitySpawn(object eventDesc)
  {
    SpawnEntityEvent spawnEntityEvent = (SpawnEntityEvent) eventDesc;

    if ( spawnEntityEvent == null || spawnEntityEvent.spawnerController != this.selfOnDeadSpawner || !(spawnEntityEvent.result is MoneyPickableObjectController) )
      return;
    Vector3 dropPosition = spawnEntityEvent.result.Transfrom.localPosition + Vector3.forward * Random.Range(-2f, 2f) + Vector3.right * Random.Range(-2f, 2f);
    spawnEntityEvent.result.Transfrom.localPosition = spawnEntityEvent.result.Transfrom.parent.InverseTransformPoint(this.Transfrom.position);
    UICurvePositionTween curvePositionTween = UITweener.Begin<UICurvePositionTween>(spawnEntityEvent.result.gameObject, 0.5f);

    curvePositionTween.delay = 0.0f;
    curvePositionTween.from = curvePositionTween.position;
    curvePositionTween.through = curvePositionTween.position + (dropPosition - curvePositionTween.position) * 0.5f + Vector3.up * 5f;
    curvePositionTween.to = dropPosition;
    curvePositionTween.style = UITweener.Style.Once;
    curvePositionTween.method = UITweener.Method.EaseInOut;
    // Sampling at 0 applies the start point immediately, before the next frame.
    curvePositionTween.Sample(0.0f, false);
  }

  /// <summary>
  /// Distance thresholds, each with an agent avoidance type, priority, radius and radius easing
  /// speed.
  /// </summary>
  [SerializeField]
  protected System.Collections.Generic.List<DistanceObstacleAvoidanceTypeData> distancesObstacleAvoidanceTypeData = new System.Collections.Generic.List<DistanceObstacleAvoidanceTypeData>();
  
  /// <summary>
  /// Unless isRemovingImmediate is set, waits hideBodyDelay and then sinks the mesh 2 units at
  /// 1/duration units per second, which takes 2 × duration seconds. A duration of 2 takes 4 s.
  /// MoveTowards lands exactly on the finish point, which ends the loop.
  /// </summary>
  private System.Collections.IEnumerator RemoveSelfFromScene(float hideBodyDelay, float removeBodyDelay, float duration)
  {
    if ( ! this.isRemovingImmediate )
    {
      yield return new WaitForSeconds(hideBodyDelay);
      Vector3 finishPosition = this.meshGroupTransform.localPosition + Vector3.down * 2f;
      if ( duration > 0.0f )
      {
        while ( this.meshGroupTransform.localPosition != finishPosition )
        {
          this.meshGroupTransform.localPosition = Vector3.MoveTowards(this.meshGroupTransform.localPosition, finishPosition, Time.deltaTime / duration);
          yield return null;
        }
      }
      else
        this.meshGroupTransform.localPosition = finishPosition;
    }
    EventsManager.FireImmediate(EGameEvent.OnRemoveEnemy, this);
    this.RemoveFromGame();
  }

  protected override void DoUpdate()
  {
    base.DoUpdate();
    this.enemyAI.UpdateAI();
    // An enemy that is too far from its target and not dying is removed at once, with zero delays.
    if ( this.enemyAI.CurrentDistanceToTarget >= BaseGameLogic.MaxDistanceToPlayerForRemoveFromMap && this.enemyAI.EnemyState != BaseEnemyAI.EEnemyState.die )
    {
      this.isRemovingImmediate = true;
      this.isKilled = false;
      this.removeSelfFromSceneCoroutine = this.StartCoroutine(this.RemoveSelfFromScene(0.0f, 0.0f, 0.0f));
    }
    else
    {
      this.movementTarget = this.enemyAI.UpdateMovement();
      float magnitude = (this.movementTarget - this.Transfrom.position).magnitude;
      this.SetupDistanceObstacleAvoidanceType(magnitude);
      // A new path is requested only when the period has elapsed, the target has moved and the
      // agent is enabled. Each request also gets a chance to play an idle sound.
      if ( Time.time - this.lastSetDestinationTime >= this.setDestinationPeriod && this.movementTarget != this.lastMovementTarget && this.navMeshAgent.enabled )
      {
        this.navMeshAgent.SetDestination(this.movementTarget);
        this.lastSetDestinationTime = Time.time;
        this.lastMovementTarget = this.movementTarget;
        this.PlayRandomIdleAudioClip();
      }
      if ( this.animator || this.enemyAI is GoldenAI )
      {
        // The agent speed follows the animator's animationSpeed parameter, or 1 for a GoldenAI
        // with no animator. It is 0 when the target is the enemy's own position.
        float animationSpeed = this.animator ? this.animator.GetFloat("animationSpeed") : 1f;
        this.navMeshAgent.speed = this.movementTarget != this.Transfrom.position ? this.currentZombieData.speed.Value * animationSpeed : 0.0f;
      }
      if ( this.navMeshAgent.radius == this.targetNavMeshAgentRadius )
        return;
      // Eases the radius at speedChangingNavMeshAgentRadius units per second. Going from 0.5 to
      // 1.0 at 0.5 per second takes 1 s.
      this.navMeshAgent.radius = Mathf.MoveTowards(this.navMeshAgent.radius, this.targetNavMeshAgentRadius, Time.deltaTime * this.speedChangingNavMeshAgentRadius);
    }
  }

  private void PlayRandomIdleAudioClip()
  {
    // Plays a clip when the roll is at most the probability and at least one clip exists. Volume
    // is refreshed from the SFX setting each time.
    if ( Random.Range(0.0f, 1f) > this.playRandomIdleAudioClipProbability || this.idleAudioClips == null || this.idleAudioClips.Count <= 0 )
      return;
    int index = Random.Range(0, this.idleAudioClips.Count);
    this.enemyAudioSource.volume = AudioManager.SfxVolume;
    this.enemyAudioSource.PlayOneShot(this.idleAudioClips[index]);
  }

  /// <summary>
  /// Radius easing speed in units per second. Each avoidance entry that is chosen overwrites it.
  /// </summary>
  private float speedChangingNavMeshAgentRadius = 0.5f;

  /// <summary>
  /// Sorts the entries by descending distance on every call and applies the first one whose
  /// distance is below distanceToTarget, which is the largest threshold exceeded. With thresholds
  /// 10, 5 and 0, a distance of 7 picks 5 and a distance of exactly 5 picks 0. When no threshold is
  /// exceeded, the agent keeps its current settings.
  /// </summary>
  private void SetupDistanceObstacleAvoidanceType(float distanceToTarget)
  {
    this.distancesObstacleAvoidanceTypeData.Sort((x, y) => y.distance.CompareTo(x.distance));
    foreach ( DistanceObstacleAvoidanceTypeData avoidanceTypeData in this.distancesObstacleAvoidanceTypeData )
    {
      if ( distanceToTarget > avoidanceTypeData.distance )
      {
        this.navMeshAgent.obstacleAvoidanceType = avoidanceTypeData.obstacleAvoidanceType;
        this.navMeshAgent.avoidancePriority = avoidanceTypeData.avoidancePriority;
        this.targetNavMeshAgentRadius = avoidanceTypeData.radius;
        this.speedChangingNavMeshAgentRadius = avoidanceTypeData.speedChangingRadius;
        break;
      }
    }
  }
}
