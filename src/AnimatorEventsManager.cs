/*
 * Exposes two public entry points that pass animation-finished signals on to whatever delegates
 * other code has subscribed, on an object that must carry an Animator.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorEventsManager : MonoBehaviour
{
    public delegate void OnDeadAnimationFinished();

    public delegate void OnStandUpAnimationFinished();

    private Animator animator;

    public OnDeadAnimationFinished onDeadAnimationFinishedDelegates;
    public OnStandUpAnimationFinished onStandUpAnimationFinishedDelegates;

    protected Animator Animator
    {
        get
        {
            // Fetches the Animator once and reuses the cached reference after that.
            animator = animator == null ? GetComponent<Animator>() : animator;
            return animator;
        }
    }

    public void OnDeadAnimationFinish()
    {
        // With no subscribers, the call does nothing.
        if (onDeadAnimationFinishedDelegates != null)
            onDeadAnimationFinishedDelegates();
    }

    public void OnStandUpAnimationFinish()
    {
        if (onStandUpAnimationFinishedDelegates != null)
            onStandUpAnimationFinishedDelegates();
    }
}
