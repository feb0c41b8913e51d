/*
 * Holds the air-strike perk settings set in the inspector (damage area height and width, damage,
 * activation delay) and exposes them read-only.
 */
using UnityEngine;

public class AirStrikePerkPickupableObjectController : PerkPickupableObjectController
{
	[SerializeField] protected float damageHeight  = 1.0f;
	[SerializeField] protected float damageWidth  = 1.0f;
	[SerializeField] protected int damage = 1;
	[SerializeField] protected float timeToActivate = 1.0f;
	
	public float DamageAreaHeight	=> damageHeight;

	public float DamageAreaWidth	=> damageWidth;

	public int Damage				=> damage;

	public float TimeToActivate		=> timeToActivate;
}
