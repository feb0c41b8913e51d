using UnityEngine;

/// <summary>
/// Counts real seconds (unaffected by timeScale) while running; asleep, the count stays frozen.
/// With a duration it counts down to it, without one it only counts up. UpdateTime must be called
/// to take in the time that has passed.
/// </summary>
public class Timer
{
	public enum ETimerState
	{
		Runned,
		Sleeped
	}

	private float duration;
	private float passedTime;
	private float lastUpdateTime;
	private ETimerState state;

	public Timer(float duration, ETimerState state = ETimerState.Runned)
	{
		this.duration = duration;
		this.state = state;
		lastUpdateTime = Time.realtimeSinceStartup;
	}

	public Timer(ETimerState state) : this(0f, state)
	{
	}

	public bool IsRunned
	{
		get { return state == ETimerState.Runned; }
	}

	public void UpdateTime()
	{
		float now = Time.realtimeSinceStartup;
		if (IsRunned)
		{
			passedTime += now - lastUpdateTime;
		}
		lastUpdateTime = now;
	}

	public float GetLeftTime()
	{
		return duration - passedTime;
	}

	/// <summary>
	/// Rounded up, so a timer with 0.5 s left still shows 1 and reads 0 only once it is done.
	/// </summary>
	public int GetLeftSecond()
	{
		return Mathf.CeilToInt(GetLeftTime());
	}

	public int GetPassedSeconds()
	{
		return (int)passedTime;
	}

	/// <summary>
	/// Takes in the time up to now, then freezes the count.
	/// </summary>
	public void Sleep()
	{
		UpdateTime();
		state = ETimerState.Sleeped;
	}

	/// <summary>
	/// The time spent asleep is not counted. With restart the count begins again from zero.
	/// </summary>
	public void WakeUp(bool restart = false)
	{
		UpdateTime();
		if (restart)
		{
			passedTime = 0f;
		}
		state = ETimerState.Runned;
	}
}
