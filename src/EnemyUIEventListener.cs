using UnityEngine;

public class EnemyUIEventListener : MonoBehaviour
{
  public EnemyUIEventListener.OnDeadAnimationFinished onDeadAnimationFinishedDelegates;

  public EnemyUIEventListener()
    {
    }

  private void OnDeadAnimationFinish()
  {
    if ( this.onDeadAnimationFinishedDelegates == null )
      return;
    this.onDeadAnimationFinishedDelegates();
  }

  public delegate void OnDeadAnimationFinished();
}
