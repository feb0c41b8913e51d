/*
 * Drives an enemy's attack cycle as a small state machine over EEnemyState. An outside caller runs
 * UpdateAI to measure the distance to the target, start an attack when a living player is in
 * reach, and advance the timed states in UpdateAttack. UpdateMovement tells it where to move and
 * starts a fresh enemy in run. The timed states all share lastAttackTime, which is reset whenever
 * a delay or wind-up begins, so each wait is measured from that moment. Subclasses hook in through
 * Attack and OnKilled, and listeners through the three delegates.
 */
using UnityEngine;

public class BaseEnemyAI : GameEntity
{
    public enum EEnemyState
    {
        undefined,
        run,
        die,
        attackWaiting,
        attackPrepape,
        eating,
        stopped,
        firstAttackDelay,
    }
    
    public delegate void OnAttackFinished();
    public delegate void OnEnemyStateChanged();
    public delegate void OnStartAttack();
    EnemyCharacterController parentCtrl;
    public EnemyCharacterController ParentCtrl
    {
        get
        {
			// Fetches the controller from the same GameObject on first use, so reads work even if
			// nothing assigned it.
			parentCtrl = parentCtrl == null ? GetComponent<EnemyCharacterController>() : parentCtrl;
			return parentCtrl;
        }
        set
        {
            parentCtrl = value;
        }
    }
	protected float firstAttackDelay;
	protected EEnemyState enemyState = EEnemyState.undefined;
	public OnEnemyStateChanged onEnemyStateChanged;
	public virtual EEnemyState EnemyState
	{
		set
		{
			// The change listener fires only on a real change; setting the same state again raises
			// nothing.
			if (enemyState != value)
			{
				enemyState = value;
				onEnemyStateChanged();
			}
		}
		get
		{
			return enemyState;
		}
	}
    // target's
    float lastAttackTime = 0f;
    GameEntity target;
    public GameEntity Target
    {
        get
        {
            return target;
        }
    }
    public OnAttackFinished onAttackFinished;
    public OnStartAttack onStartAttack;
    /// <summary>
    /// These defaults are kept when the controller has no ZombieCharacterData; DoAwake replaces
    /// them and firstAttackDelay, which otherwise stays 0.
    /// </summary>
    protected float damagePeriod = 1f;
    protected float attackTime = 0.2f;
    protected float attackDistance = 1f;
    /// <summary>
    /// Reads the distance cached by the last UpdateAI, not a fresh one, so it can be stale between
    /// updates.
    /// </summary>
    public virtual bool CanAttack
    {
        get
        {
            if (target != null)
                return CurrentDistanceToTarget <= attackDistance;
            return false;
        }
    }
    float currentDistanceToTarget;
    public float CurrentDistanceToTarget
    {
        get
        {
            return currentDistanceToTarget;
        }
        private set
        {
            currentDistanceToTarget = value;
        }
    }

    protected override void DoAwake()
    {
        // The configured data: the live CharacterData is filled from it only by Setup, after Awake.
        ZombieCharacterData zombieCharacterData = ParentCtrl.ZombieData;
        if (zombieCharacterData != null)
        {
            damagePeriod = zombieCharacterData.DamagePeriod;
            attackTime = zombieCharacterData.AttackTime;
            attackDistance = zombieCharacterData.AttackDistance;
            firstAttackDelay = zombieCharacterData.FirstAttackDelay;
        }
    }
    public void UpdateAI()
    {
        if (target != null)
        {
            if (EnemyState != EEnemyState.die)
            {
                // The cached distance is refreshed on every call, before CanAttack is checked
                // below.
                Vector3 directionToTarget = target.GetPosition() - ParentCtrl.GetPosition();
                CurrentDistanceToTarget = directionToTarget.magnitude;

                // check start attack
                if (CanAttack && ((Time.time - lastAttackTime) >= damagePeriod) &&
                    target is PlayerCharacterController)
                {
                    // A player with no health left is not attacked; the enemy switches to eating
                    // instead.
                    if (((PlayerCharacterController)target).CharacterData.Health > 0)
                    {
                        // Turns the enemy to face the player whenever an attack may start.
                        Transfrom.forward = directionToTarget;

                        // An attack already in wind-up or cool-down is left running; any other
                        // state, such as run, starts the first-attack delay, timed from now.
                        if ((EnemyState != EEnemyState.attackWaiting) &&
                            (EnemyState != EEnemyState.attackPrepape))
                        {
                            EnemyState = EEnemyState.firstAttackDelay;
                            lastAttackTime = Time.time;
                        }
                    }
                    else
                    {
                        if (EnemyState != EEnemyState.eating)
                            EnemyState = EEnemyState.eating;
                    }
                }
                // Timed states advance even when no new attack starts on this call, but not once
                // the enemy is dead or has no target.
                UpdateAttack();
            }
        }
    }
    /// <summary>
    /// With firstAttackDelay 0.5, attackTime 0.2 and damagePeriod 1, an attack started at t=0 winds
    /// up at 0.5, strikes at 0.7, winds up again at 1.5 and strikes at 1.7, so strikes repeat every
    /// damagePeriod while the target stays in range; being out of range at a check returns the
    /// enemy to run.
    /// </summary>
    protected virtual void UpdateAttack()
    {
        if (EnemyState == EEnemyState.firstAttackDelay)
        {
            if (Time.time - lastAttackTime >= firstAttackDelay)
            {
                EnemyState = EEnemyState.attackPrepape;
                // The wind-up starts now: the strike comes attackTime later.
                lastAttackTime = Time.time;
                if (onStartAttack != null)
                {
                    onStartAttack();
                }
            }
        }
        else if (EnemyState == EEnemyState.attackWaiting)
        {
            // lastAttackTime still holds the start of the previous wind-up, so this waits
            // damagePeriod from that moment, not from the strike.
            if (Time.time - lastAttackTime >= damagePeriod)
            {
                if (CanAttack)
                {
                    EnemyState = EEnemyState.attackPrepape;
                    lastAttackTime = Time.time;
                    if (onStartAttack != null)
                    {
                        onStartAttack();
                    }
                }
                else
                {
                    EnemyState = EEnemyState.run;
                }
            }
        }
        else if (EnemyState == EEnemyState.attackPrepape)
        {
            if (Time.time - lastAttackTime >= attackTime)
            {
                if (CanAttack)
                {
                    // The state is set before Attack runs, so an override that sets its own state
                    // there wins.
                    EnemyState = EEnemyState.attackWaiting;
                    Attack();
                }
                else
                {
                    EnemyState = EEnemyState.run;
                }
            }
        }
    }
    /// <summary>
    /// The base strike only notifies listeners; BomberAI overrides it to explode and die first.
    /// </summary>
    protected virtual void Attack()
    {
        if (onAttackFinished != null)
        {
            onAttackFinished();
        }
    }
    public virtual Vector3 UpdateMovement()
    {
        // The first movement call after SetTarget turns an undefined state into run, which raises
        // the change event.
        EnemyState = (EnemyState == EEnemyState.undefined) ? EEnemyState.run : EnemyState;
        // Any state other than run holds the enemy at its own position.
        return (EnemyState == EEnemyState.run) ? GetTargetPosition() : transform.position;
    }
    protected Vector3 GetTargetPosition()
    {
        Vector3 position = ParentCtrl.GetPosition();
        // Target is a Unity object, so this test is also false for a destroyed one; during wind-up
        // or cool-down the enemy's own position is returned.
        if (Target && (EnemyState != EEnemyState.attackPrepape) &&
            (EnemyState != EEnemyState.attackWaiting))
        {
            EnemyState = EEnemyState.run;
            position = Target.GetPosition();
        }
        return position;
    }
    public virtual void SetTarget(GameEntity target)
    {
        this.target = target;
        // Writes the field directly, so the reset to undefined raises no change event; the next
        // UpdateMovement turns it to run.
        enemyState = EEnemyState.undefined;
    }
    public virtual void OnTakeDamage(int damage)
    {
	}
	public virtual void OnKilled ()
	{
        // Goes through the setter so listeners see the die state; UpdateAI stops acting once it is
        // set.
        EnemyState = EEnemyState.die;
    }
}
