/*
 * A stop-and-go enemy AI that runs toward its target until it has moved distanceForMoving from its
 * last stop point, then stands still for stopTime seconds, resets the stop point and timer, and
 * runs again. A private two-value phase drives these transitions and mirrors them into EnemyState.
 * While CanAttack is true the pause logic is skipped and the target is chased directly. A dead
 * hunter stays in place.
 */
using UnityEngine;

public class HunterAI : BaseEnemyAI 
{
	#region SerializedFields

	[SerializeField]
	protected float distanceForMoving = 1.0f;

	[SerializeField]
	protected float stopTime = 0.0f;
	
	#endregion

	

	#region PrivatFields

	private Vector3 lastStopPoint = Vector3.zero;
	private float currStopTime = 0.0f;

	private enum EHunterState
	{
		RunToTarget,
		Stopped
	};
	private EHunterState state = EHunterState.RunToTarget;

	#endregion

	

	#region PublicMethods

	protected override void DoStart ()
	{
		base.DoStart ();
		// Seeds the stop point and timer. Before this runs, distance is measured from the origin.
		lastStopPoint = ParentCtrl.GetPosition();
		currStopTime = stopTime;
	}
	
	public override Vector3 UpdateMovement()
	{
		Vector3 ctrlPosition = ParentCtrl.GetPosition();

		if(EnemyState == EEnemyState.undefined)
			EnemyState = EEnemyState.run;

		if(EnemyState == EEnemyState.die)	//если сдох - не надо чапать
			return ctrlPosition;

		if(CanAttack == false)
		{

			if(state == EHunterState.RunToTarget && Target != null)
			{
				// Straight-line displacement, not path length. With distanceForMoving 5, a hunter
				// circling near its last stop point never pauses.
				float distance = (ctrlPosition - lastStopPoint).magnitude;
				if(distance >= distanceForMoving)
				{
					state = EHunterState.Stopped;
					EnemyState = EEnemyState.stopped;					
					return ctrlPosition;					
				}
				else
				{
					state = EHunterState.RunToTarget;
					EnemyState = EEnemyState.run;
					return Target.GetPosition();
				}
				
				
			}
			else if(state == EHunterState.Stopped)
			{
				// Counts down by frame time. A stopTime of 0 resumes on the next call.
				currStopTime -= Time.deltaTime;
				if(currStopTime <=0)
				{
					state = EHunterState.RunToTarget;
					EnemyState = EEnemyState.run;
					lastStopPoint = ctrlPosition;
					currStopTime = stopTime;
					return Target != null ? Target.GetPosition() : ctrlPosition;
				}
				else
				{
					EnemyState = EEnemyState.stopped;
					return ctrlPosition;	
				}
			}

		}
		else 
		{
			// The stop point is not reset here. After an attack ends, a hunter already far from
			// lastStopPoint stops immediately.
			state = EHunterState.RunToTarget;
			return Target.GetPosition();	
		}
		
		// Reached when running with no target: it stays in place.
		return ctrlPosition;
		
	}


	#endregion			

}
