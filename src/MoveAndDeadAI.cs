/*
 * An enemy AI that walks to a fixed point chosen in SetTarget, 70 units along x or 50 along z
 * toward the dominant direction of the target. When the target comes within
 * distanceToPlayerWhenTryAttackHim, it chases the target, adds a speed multiplier and switches
 * ParentCtrl.DestinationPeriod. When the target moves out of that range, it reverts both and
 * resumes toward the fixed point. isJustMove holds the phase: the modifier is added only while it
 * is true and removed only while it is false, so this code never stacks the multiplier.
 */
using UnityEngine;

public class MoveAndDeadAI : BaseEnemyAI 
{

	#region SerializedFields	
	
	[SerializeField]
	protected float distanceToPlayerWhenTryAttackHim = 1.0f;

	[SerializeField]
	protected float speedCoeffWhenAttack = 2.0f;

	[SerializeField]
	protected float newDestinationPeriod = 1.0f;


	#endregion



	
	#region PrivateFields

	private float baseDestinationPeriod = 1.0f;

	private bool isJustMove = true;

	private Vector3 movementDirection = Vector3.zero;

	private StatModificatorMultiplier speedModificator;

	#endregion



	#region PrivateMethods

	protected override void DoAwake()
	{
		base.DoAwake();
		// One instance is kept so that RemoveModificator receives the same object that was added.
		// It uses speedCoeffWhenAttack as read at Awake.
		speedModificator = new StatModificatorMultiplier(false, -1.0f, speedCoeffWhenAttack, false);
	}

	protected override void DoStart()
	{
		// Remembers the controller's period so it can be restored when an attack ends.
		baseDestinationPeriod = ParentCtrl.DestinationPeriod;
	}


	#endregion
	


	#region PublicMethods
	
	public override Vector3 UpdateMovement()
	{
		if(EnemyState == EEnemyState.undefined)
			EnemyState = EEnemyState.run;
		Vector3 ctrlPosition = ParentCtrl.GetPosition();

		if(Target != null)
		{

			Vector3 targetPosition = Target.GetPosition();

			// Inclusive, and the same threshold is used to enter and leave the attack, so a target
			// at exactly the limit keeps it attacking.
			bool isNeedAttack =  (targetPosition - ctrlPosition).magnitude <= distanceToPlayerWhenTryAttackHim;

			if(isJustMove)	//если мы только двигаемся к точке назначения
			{
				if(isNeedAttack)	//и игрок слишком близко
				{
					isJustMove = false;	//не бежим 

					ZombieCharacterData zd = (ZombieCharacterData)ParentCtrl.CharacterData;

					//ускоряемся
					zd.speed.AddModificator(speedModificator);

					ParentCtrl.DestinationPeriod = newDestinationPeriod;

					//атакуем
					return targetPosition;
				}
				// Despite its name, movementDirection is an absolute world point, and it stays the
				// zero vector if SetTarget never ran.
				return movementDirection;
			}
			else
			{
				if(isNeedAttack == false)	//если игрок находится далеко
				{
					isJustMove = true;	//не атакуем

					ZombieCharacterData zd = (ZombieCharacterData)ParentCtrl.CharacterData;

					zd.speed.RemoveModificator(speedModificator);

					ParentCtrl.DestinationPeriod = baseDestinationPeriod;

					return movementDirection;

				}
			}

			//иначе идем куда шли

			return targetPosition;

		}
		
		// Without a target the AI stays where it is.
		return ctrlPosition;
		
	}


	/// <summary>
	/// устанавливаем целевую точку
	/// </summary>
	/// <param name="target">Target.</param>
	public override void SetTarget(GameEntity target)
	{
		base.SetTarget(target);

		// A direction of (10,0,-30) has positive x, negative z and |x|<|z|, so the point is 50
		// units back. A direction of (40,0,20) gives 70 units right.
		float moveAlongX = 70.0f;
		float moveAlongZ = 50.0f;

		//ищем позицию для вражины
		Vector3 curPos = ParentCtrl.GetPosition();
		// Computed once from the current positions, so the destination does not follow a moving
		// target. A zero x takes the left branches, and equal magnitudes choose the x axis.
		Vector3 direction = Target.GetPosition() - curPos;
		//определяем куда двигаем
		if(direction.x > 0)
		{
			if(direction.z < 0)//низ  направо
			{
				if(Mathf.Abs(direction.x) < Mathf.Abs(direction.z))
					movementDirection = curPos + Vector3.back * moveAlongZ;
				else
					movementDirection = curPos + Vector3.right * moveAlongX;
				
			}
			else//верх направо
			{
				if(Mathf.Abs(direction.x) < Mathf.Abs(direction.z))
					movementDirection = curPos + Vector3.forward * moveAlongZ;
				else
					movementDirection = curPos + Vector3.right * moveAlongX;
				
			}
		}
		else
		{
			if(direction.z < 0)//низ налево
			{
				if(Mathf.Abs(direction.x) < Mathf.Abs(direction.z))
					movementDirection = curPos + Vector3.back * moveAlongZ;
				else
					movementDirection = curPos + Vector3.left * moveAlongX;
				
			}
			else//верх налево
			{
				if(Mathf.Abs(direction.x) < Mathf.Abs(direction.z))
					movementDirection = curPos + Vector3.forward * moveAlongZ;
				else
					movementDirection = curPos + Vector3.left * moveAlongX;
			}
		}
	}

	#endregion

}
