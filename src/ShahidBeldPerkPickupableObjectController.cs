/*
 * Holds this perk pickup's inspector values (damage radius, damage, activation delay and defence
 * value) and exposes them read-only.
 */
using UnityEngine;

public class ShahidBeldPerkPickupableObjectController : PerkPickupableObjectController
{
	[SerializeField] protected float damageRadius  = 1.0f;
	[SerializeField] protected int damage = 1;
	[SerializeField] protected float timeToActivate = 1.0f;
	[SerializeField] protected int defenceValue = 1;
	
	public float DamageRadius => damageRadius;

	public int Damage => damage;

	public float TimeToActivate => timeToActivate;

	public int DefenceValue => defenceValue;
}
