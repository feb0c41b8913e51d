/*
 * Forwards the skin's dead-animation event to the subscribed delegates, and does nothing when none
 * are attached.
 */
using UnityEngine;

public class EnemyUIEventListener : MonoBehaviour
{
  public OnDeadAnimationFinished onDeadAnimationFinishedDelegates;

  private void OnDeadAnimationFinish()
  {
    if ( this.onDeadAnimationFinishedDelegates == null )
      return;
    this.onDeadAnimationFinishedDelegates();
  }

  public delegate void OnDeadAnimationFinished();
}
