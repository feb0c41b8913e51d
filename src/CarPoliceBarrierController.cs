/*
 * Adds local ambience to a barrier: while the player is inside a separate trigger, the audio
 * source fades toward its default volume and random clips play at random intervals. Trigger
 * callbacks only set a target volume and schedule or cancel playback, while DoFixedUpdate does the
 * fading. Game state changes pause, resume or silence the source, and listeners are added and
 * removed in pairs through the base class hooks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class CarPoliceBarrierController : BarrierController
{
    [SerializeField]
    protected AudioSource localAudioSource;
    [SerializeField]
    protected ColliderTriggerManager localColliderTriggerManager;

    private float targetLocalSFXVolume;

    [SerializeField]
    protected List<AudioClip> localAudioClips = new List<AudioClip>();
    [SerializeField]
    protected float minLocalAudioClipDelay = 3f;
    [SerializeField]
    protected float maxLocalAudioClipDelay = 10f;

    [SerializeField]
    protected float localAudioSourceDefaultVolume = 1f;
    [SerializeField]
    protected float changingLocalSFXVolumeDuration = 1f;

    /// <summary>
    /// A float delay between the min and max values, drawn anew each time playback is scheduled.
    /// </summary>
    private float RandomLocalAudioClipDelay
    {
        get
        {
            return UnityEngine.Random.Range(minLocalAudioClipDelay, maxLocalAudioClipDelay);
        }
    }

    protected override void DoFixedUpdate()
    {
        base.DoFixedUpdate();

        // Moves at most deltaTime / changingLocalSFXVolumeDuration per call, so with a duration of
        // 1 a swing from 0 to 1 takes one second of accumulated deltaTime.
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

        // The Unity bool test skips colliders without a GameEntity; only the player counts.
        if (gameEntity ? gameEntity is PlayerCharacterController : false)
        {
            // The global SFX volume is read once on entry, so later changes apply only on the next
            // entry.
            targetLocalSFXVolume = localAudioSourceDefaultVolume * AudioManager.SfxVolume;
            Invoke("PlayRandomLocalAudioClip", RandomLocalAudioClipDelay);
        }
    }

    private void OnLocalTriggerExit(Collider other)
    {
        GameEntity gameEntity = other.GetComponent<GameEntity>();
        if (gameEntity ? gameEntity is PlayerCharacterController : false)
        {
            targetLocalSFXVolume = 0;
            // Cancelling by name stops the self-rescheduling chain started on entry.
            CancelInvoke("PlayRandomLocalAudioClip");
        }
    }

    private void PlayRandomLocalAudioClip()
    {
        // The int Range excludes its upper bound, giving 0 to Count - 1; the list must hold at
        // least one clip once playback is scheduled.
        int randomIndex = UnityEngine.Random.Range(0, localAudioClips.Count);

        localAudioSource.PlayOneShot(localAudioClips[randomIndex]);

        Invoke("PlayRandomLocalAudioClip", RandomLocalAudioClipDelay);
    }

    private void OnGameStateChanged(object eventDesc)
    {
        GameStateChangedEvent gameStateChangedEvent = (GameStateChangedEvent)eventDesc;

        switch (gameStateChangedEvent.NewState)
        {
            case EGameState.pause:
                // Pause disables the source; endGame drops volume and target to 0 at once,
                // bypassing the fade; other states are ignored.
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
