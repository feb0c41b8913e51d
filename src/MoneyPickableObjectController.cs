/*
 * Coin pickup holding a coin amount (default 20). Only a MoneyPickupController on the touching
 * object can collect it.
 */
using UnityEngine;

public class MoneyPickableObjectController : BasePickupableObjectController
{
	[SerializeField] protected int countCoins = 20;
	
	public int CountCoins => countCoins;
	
	protected override BasePickupController FindPickupController(GameObject gObject)
	{
		return gObject.GetComponent<MoneyPickupController>();
	}
}
