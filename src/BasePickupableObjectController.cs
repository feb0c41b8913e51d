/*
 * Gives a collectable world object a limited lifetime and trigger-based pickup. On trigger
 * contact, OnTriggerEnter asks the subclass's FindPickupController for a matching collector.
 * Pickup then marks the object taken and hands it to that collector, whose base Pickup fires
 * OnDestroyPickupableObject. The lifetime timer fires the same event on expiry and sleeps outside
 * the game state. A blinking alpha warning starts shortly before expiry.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public abstract class BasePickupableObjectController : GameEntity
{
	[SerializeField] protected new Renderer renderer;
	[SerializeField] protected string popupMessageKey = string.Empty;
	[SerializeField] protected Color popupMessageColor = Color.white;
	[SerializeField] private float timeLiveObject = 1.0f;
	[SerializeField] protected float liveCountLeftSeconds = 5.0f;
	
	protected Timer timerLive;
	
	protected bool isPickuped;
	
	public string PopupMessage
	{
		get
		{
			// A null, empty or whitespace-only key yields an empty message instead of a localized
			// lookup.
			if (popupMessageKey != null && string.IsNullOrEmpty(popupMessageKey.Trim()) == false)
			{
				return GameStrings.GetLocalizedString(popupMessageKey);
			}
			
			return string.Empty;
		}
	}

	public Color PopupMessageColor => popupMessageColor;

	/// <summary>
	/// DoStart reads this once to build timerLive, so setting it afterwards does not change the
	/// running timer.
	/// </summary>
	public float TimeLiveObject
	{
		set => timeLiveObject = value;
	}
	
	public bool IsPickuped => isPickuped;

	protected override void DoStart()
	{
		base.DoStart();
		
		isPickuped = false;
		
		timerLive = new Timer(timeLiveObject, Timer.ETimerState.Runned);
	}
	
	private Coroutine showWarningAnimationCoroutine;
	protected override void DoUpdate()
	{
		base.DoUpdate();

		// Because of the check on the coroutine handle, the blink starts once and is never
		// restarted.
		if (timerLive.GetLeftSecond() <= liveCountLeftSeconds && showWarningAnimationCoroutine == null)
		{
			showWarningAnimationCoroutine = StartCoroutine(ShowWarningAnimation());
		}
		
		if (timerLive.IsRunned)
		{
			timerLive.UpdateTime();
			
			// Expiry reuses the pickup destroy event, so an expired object is removed by the same
			// handler as a collected one.
			if (timerLive.GetLeftTime() <= 0)
			{
				EventsManager.Fire(EGameEvent.OnDestroyPickupableObject, this);
			}
		}
	}
	
	private void OnGameStateChanged(object eventDesc)
	{
		GameStateChangedEvent stateEvent = (GameStateChangedEvent) eventDesc;

		if (stateEvent.NewState == EGameState.game)
		{
			timerLive.WakeUp();
		}
		else
		{
			timerLive.Sleep();
		}
	}

	protected override void SetupAllEventsListeners()
	{
		base.SetupAllEventsListeners();

		EventsManager.AddSimpleDelegate(EGameEvent.OnDestroyPickupableObject, OnDestroyPickupableObject);
		EventsManager.AddSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
	}

	protected override void RemoveAllEventsListeners()
	{
		base.RemoveAllEventsListeners();

		EventsManager.RemoveSimpleDelegate(EGameEvent.OnDestroyPickupableObject, OnDestroyPickupableObject);
		EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
	}

	protected virtual void OnDestroyPickupableObject(object eventDesc)
	{
		BasePickupableObjectController pickupableObject = (BasePickupableObjectController) eventDesc;
		
		// Every pickup receives this broadcast, so only the instance passed in removes itself.
		if (pickupableObject == this)
		{
			RemoveFromGame();
		}
	}
	
	protected virtual void Pickup(BasePickupController basePickupController)
	{
		// Set first, so OnTriggerEnter ignores any later contacts before removal.
		isPickuped = true;
		
		basePickupController.Pickup(this);
	}

	protected virtual BasePickupController FindPickupController(GameObject gObject)
	{
		return gObject.GetComponent<BasePickupController>();
	}
	
	private void OnTriggerEnter(Collider other)
	{
		BasePickupController basePickupController = FindPickupController(other.gameObject);
		
		if (basePickupController != null && !isPickuped)
		{
			Pickup(basePickupController);
		}
	}

	private IEnumerator ShowWarningAnimation()
	{
		if (renderer)
		{
			Color rendererColor = renderer.material.GetColor("_Color");

			float alphaChanel = 1.0f;
			float stepAlphaChanging = 0.05f;
			while (true)
			{
				renderer.material.SetColor("_Color", new Color(rendererColor.r, rendererColor.g, rendererColor.b,
				                                               alphaChanel));

				alphaChanel += stepAlphaChanging;
				// Alpha starts at 1 and moves 0.05 per frame. At 1 or more the step turns
				// negative, and at 0.1 or less it turns positive, so alpha swings roughly between
				// 0.1 and 1.05 until the object goes away.
				stepAlphaChanging = alphaChanel <= 0.1f ? Mathf.Abs(stepAlphaChanging) : 
					alphaChanel >= 1.0f ? -Mathf.Abs(stepAlphaChanging) : stepAlphaChanging;

				yield return null;
			}
		}
	}
}
