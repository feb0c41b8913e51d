/*
 * Weapon pickup naming which weapon prefab to load. Only a WeaponPickupController on the touching
 * object can collect it.
 */
using UnityEngine;

public class WeaponPickupableObjectController : BasePickupableObjectController
{
	[SerializeField] protected EWeaponType weaponType;
	
	public EWeaponType WeaponType => weaponType;

	protected override BasePickupController FindPickupController(GameObject gObject)
	{
		return gObject.GetComponent<WeaponPickupController>();
	}
}
