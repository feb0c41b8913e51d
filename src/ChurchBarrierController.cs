/*
 * Fades a local audio source up while the player is inside a separate trigger and back down when
 * the player leaves. Trigger callbacks only set targetLocalSFXVolume, and DoFixedUpdate moves the
 * real volume toward it. Game state changes pause, resume or silence the source, and listeners are
 * added and removed in pairs through the base class hooks.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ChurchBarrierController : BarrierController
{
    [SerializeField]
    protected AudioSource localAudioSource;
    [SerializeField]
    protected ColliderTriggerManager localColliderTriggerManager;

    private float targetLocalSFXVolume;

    [SerializeField]
    protected float localAudioSourceDefaultVolume = 1f;
    [SerializeField]
    protected float changingLocalSFXVolumeDuration = 1f;

    protected override void DoFixedUpdate()
    {
        base.DoFixedUpdate();

        // The step per call is deltaTime / changingLocalSFXVolumeDuration; with the default of 1,
        // a full swing from 0 to 1 takes one second of accumulated deltaTime.
        localAudioSource.volume = Mathf.MoveTowards(localAudioSource.volume, targetLocalSFXVolume, Time.deltaTime / changingLocalSFXVolumeDuration);
    }

    protected override void SetupAllEventsListeners()
    {
        base.SetupAllEventsListeners();

        if (localColliderTriggerManager)
        {
            localColliderTriggerManager.onTriggerEnterEvent += OnLocalTriggerEnter;
            localColliderTriggerManager.onTriggerExitEvent += OnLocalTriggerExit;
        }

        EventsManager.AddSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
    }

    protected override void RemoveAllEventsListeners()
    {
        base.RemoveAllEventsListeners();

        if (localColliderTriggerManager)
        {
            localColliderTriggerManager.onTriggerEnterEvent -= OnLocalTriggerEnter;
            localColliderTriggerManager.onTriggerExitEvent -= OnLocalTriggerExit;
        }

        EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
    }

    private void OnLocalTriggerEnter(Collider other)
    {
        GameEntity gameEntity = other.GetComponent<GameEntity>();

        // The Unity bool test skips colliders without a GameEntity, and only the player changes
        // the target.
        if (gameEntity ? gameEntity is PlayerCharacterController : false)
        {
            // SfxVolume is read on entry only, so later setting changes apply at the next entry.
            targetLocalSFXVolume = localAudioSourceDefaultVolume * AudioManager.SfxVolume;
        }
    }

    private void OnLocalTriggerExit(Collider other)
    {
        GameEntity gameEntity = other.GetComponent<GameEntity>();

        if (gameEntity ? gameEntity is PlayerCharacterController : false)
        {
            targetLocalSFXVolume = 0;
        }
    }

    private void OnGameStateChanged(object eventDesc)
    {
        GameStateChangedEvent gameStateChangedEvent = (GameStateChangedEvent)eventDesc;

        switch (gameStateChangedEvent.NewState)
        {
            // Pause disables the source; endGame zeroes volume and target together so no fade
            // remains; other states are ignored.
            case EGameState.pause:
                localAudioSource.enabled = false;
                break;
            case EGameState.game:
                localAudioSource.enabled = true;
                break;
            case EGameState.endGame:
                localAudioSource.volume = 0f;
                targetLocalSFXVolume = 0f;
                break;
        }
    }
}
