/*
 * A never-attacking enemy AI that runs toward its target, halts within distanceToPlayer, then
 * waits until the target comes closer than distanceWhenRunAway and flees along the z axis away
 * from it. Once it flees, it removes itself as soon as its child renderer is no longer visible.
 * Stopping near the target and taking damage both call RunAway, which swaps in boostSpeed. The
 * three phases live in isRunToTarget and isRunAway, which are only ever set in one direction.
 */
using UnityEngine;

public class GoldenAI : BaseEnemyAI 
{
	#region SerializedFields

	[SerializeField]
	protected Parameter boostSpeed = new Parameter();

	[SerializeField]
	protected float distanceToPlayer = 1.0f;

	#endregion


	#region PrivatFields

	private bool isRunAway;

	private Renderer myRenderer;

	private float distanceWhenRunAway = 1.0f;

	private bool isRunToTarget = true;

	private Vector3 positionForAway = Vector3.zero;

	private float coeffForForwardVector = 20.0f;


	#endregion


	#region PrivateMethods

	protected override void DoAwake()
	{
		base.DoAwake();

		myRenderer = transform.GetComponentInChildren<Renderer>();

		// Computed once: a distanceToPlayer of 3 gives 2, and of 1 gives 0.5, so it is never zero;
		// later changes to distanceToPlayer are not reflected.
		distanceWhenRunAway = Mathf.Max(distanceToPlayer - 1, distanceToPlayer / 2);

		ZombieCharacterData zd = (ZombieCharacterData)ParentCtrl.CharacterData;
		// Health grows with elapsed game time, truncated: a passed time of 45000 adds 45.
		zd.Health += (int)(BaseGameLogic.GetPassedGameTime()/1000.0f);

	}


	#endregion


		
	#region PublicMethods

	/// <summary>
	/// This AI never attacks, whatever the distance.
	/// </summary>
	public override bool CanAttack {
		get {
			return false;
		}
	}

	public override Vector3 UpdateMovement()
	{
		if(EnemyState == EEnemyState.undefined)
			EnemyState = EEnemyState.run;

		Vector3 ctrlPosition = ParentCtrl.GetPosition();

		if(Target != null && EnemyState != EEnemyState.die)
		{
			Vector3 targetPosition = Target.GetPosition();
			if(isRunToTarget)
			{
				// The AI keeps chasing while it is strictly farther than distanceToPlayer. On this
				// frame it still returns the target position, even after switching to the stopped
				// phase.
				isRunToTarget = (targetPosition - ctrlPosition).magnitude > distanceToPlayer;
				if(isRunToTarget == false)
				{
					EnemyState = EEnemyState.stopped;
					RunAway();
				}
				
				return targetPosition;
			}
			else if(isRunAway)
			{
				// The flee point is 25 units along z on the far side from the target and is
				// recomputed every frame. With equal z it flees backward.
				if(ctrlPosition.z > Target.GetPosition().z)
					positionForAway = ctrlPosition + Vector3.forward * 25.0f;
				else positionForAway = ctrlPosition + Vector3.back * 25.0f;

				// While fleeing, removal is scheduled through Invoke the first time no camera
				// renders the object.
				if(myRenderer.isVisible == false)
					Invoke("destroyMe", 0.0f);

				return positionForAway;
			}
			else 
			{
				// In the waiting phase the AI stays in place. With distanceToPlayer 3 it stops at
				// 3 and flees once the target is under 2.
				isRunAway = (targetPosition - ctrlPosition).magnitude < distanceWhenRunAway;
				if(isRunAway)
					EnemyState = EEnemyState.run;
				return ctrlPosition;
			}
		}

		return ctrlPosition;

	}

	/// <summary>
	/// моментальная смерть. Без анимации и без подсчета очков
	/// </summary>
	private void destroyMe()
	{
		EventsManager.FireImmediate(EGameEvent.OnRemoveEnemy, ParentCtrl);
		Destroy(ParentCtrl.gameObject);
	}

	public override void OnTakeDamage(int damage)
	{
		base.OnTakeDamage(damage);

		RunAway();
	}

	/// <summary>
	/// Only ends the chase. Fleeing itself starts later, in UpdateMovement, when the target comes
	/// within distanceWhenRunAway.
	/// </summary>
	private void RunAway()
	{
		isRunToTarget = false;

		//ускоряемся
		ZombieCharacterData zd = (ZombieCharacterData)ParentCtrl.CharacterData;

		// Replaces the whole speed parameter instead of adding a modifier, so the earlier speed is
		// never restored.
		zd.speed = boostSpeed;
	}


	#endregion


}
