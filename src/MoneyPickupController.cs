/// <summary>
/// Money collector: adds the pickup's CountCoins to PlayerData.Instance, then base Pickup fires the
/// destroy event so the coin removes itself.
/// </summary>
public class MoneyPickupController : BasePickupController
{
	public override void Pickup(BasePickupableObjectController basePickupableObjectController)
	{
		MoneyPickableObjectController moneyPickableObjectController = (MoneyPickableObjectController)basePickupableObjectController;
	
		if (moneyPickableObjectController != null)
		{
			PlayerData.Instance.AddCoins(moneyPickableObjectController.CountCoins);
		}
		
		base.Pickup(basePickupableObjectController);
	}
}
