/// <summary>
/// Collector base: Pickup only fires OnDestroyPickupableObject; overrides apply their effect and
/// then call base.
/// </summary>
public abstract class BasePickupController : GameEntity
{
	public virtual void Setup() { }
	
	public virtual void Pickup(BasePickupableObjectController basePickupableObjectController)
	{
		EventsManager.Fire(EGameEvent.OnDestroyPickupableObject, basePickupableObjectController);
	}
}
