/*
 * Base component for perks. Subclasses set perkTimer in Activate. Update advances that timer and
 * calls RemovePerk when it reaches zero. Changes of game state pause the timer outside the game
 * state and resume it in the game state. Subclasses extend RemoveAllEventsListners so their own
 * subscriptions are dropped when the component is disabled or the perk is removed.
 */
using UnityEngine;

public class PerkBehaviour : MonoBehaviour
{
    protected Timer perkTimer;

    public virtual void Activate(PerkPickupableObjectController controller)
    {
        
    }

    private void Start()
    {
        DoStart();
    }

    protected virtual void DoStart()
    {
        EventsManager.AddSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
    }

    void Update()
    {
        DoUpdate();
    }

    protected virtual void DoUpdate()
    {
        // A missing or stopped timer leaves the perk running indefinitely.
        if (perkTimer != null && perkTimer.IsRunned)
        {
            perkTimer.UpdateTime();
            if (perkTimer.GetLeftTime() <= 0)
            {
                RemovePerk();
            }
        }
    }

    /// <summary>
    /// Unity also calls OnDisable when the component is destroyed, so subscriptions are dropped
    /// even without RemovePerk.
    /// </summary>
    private void OnDisable()
    {
        RemoveAllEventsListners();
    }

    private void OnGameStateChanged(object eventDesc)
    {
        GameStateChangedEvent evnt = (GameStateChangedEvent)eventDesc;
        if (perkTimer != null)
        {
            if (evnt.NewState == EGameState.game)
            {
                perkTimer.WakeUp();
            }
            else
            {
                perkTimer.Sleep();
            }
        }
    }

    protected virtual void RemoveAllEventsListners()
    {
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
    }

    /// <summary>
    /// Overrides undo their effects first and then call this, which destroys the component.
    /// </summary>
    protected virtual void RemovePerk()
    {
        RemoveAllEventsListners();
        Destroy(this);
    }
}
