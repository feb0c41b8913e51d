/*
 * Forwards three door animation events to subscribers. Each private method can be reached by name
 * as a Unity animation-event target and invokes its matching public delegate only when it has
 * subscribers.
 */
using UnityEngine;

public class LotteryDoorAnimatorEventListener : MonoBehaviour
{
	public OnLotteryDoorOpenFinished			onLotteryDoorOpenFinishedDelegates;
	public OnLotteryDoorPlayParticleSystem		onLotteryDoorPlayParticleSystemDelegates;
	public OnLotteryDoorKnocking				onLotteryDoorKnockingDelegates;
	
	
	private void OnLotteryDoorOpenFinish()
	{
		if (onLotteryDoorOpenFinishedDelegates != null)
		{
			onLotteryDoorOpenFinishedDelegates();
		}
	}
	
	private void OnLotteryDoorParticleSystem()
	{
		if (onLotteryDoorPlayParticleSystemDelegates != null)
		{
			onLotteryDoorPlayParticleSystemDelegates();
		}
	}
	
	private void OnLotteryDoorKnock()
	{
		if (onLotteryDoorKnockingDelegates != null)
		{
			onLotteryDoorKnockingDelegates();
		}
	}
	
	/// <summary>
	/// Parameterless delegate types for the three public fields; handlers are added with +=.
	/// </summary>
	public delegate	void	OnLotteryDoorOpenFinished();
	public delegate void 	OnLotteryDoorPlayParticleSystem();
	public delegate void 	OnLotteryDoorKnocking();
}
