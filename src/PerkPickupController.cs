/*
 * Applies a collected perk to the player. It casts the pickup to PerkPickupableObjectController
 * and plays its sound and effect. It then adds the behaviour component matching PerkType to the
 * player's GameObject and activates it with the pickup's settings. Last, base fires the pickup
 * destroy event.
 */
using UnityEngine;
public class PerkPickupController : BasePickupController
{
	public override void Pickup(BasePickupableObjectController basePickupableObjectController)
	{
		PerkPickupableObjectController perkPickupableObjectController = (PerkPickupableObjectController)basePickupableObjectController;
		
		perkPickupableObjectController.PlayPerkPickupAudioClip();
		
		perkPickupableObjectController.ShowPerkPickupFX();
		
		PerkBehaviour perkBehaviour = null;
		
		// Each pickup adds a fresh component, even if the player already has one of that type.
		switch (perkPickupableObjectController.PerkType)
		{
			case EPerkType.FireBullets:
				perkBehaviour = (PerkBehaviour)BaseGameLogic.GetPlayer().gameObject.AddComponent(typeof(FireBulletsPerkBehaviour));
				break;
			case EPerkType.SpeedUp:
				perkBehaviour = (PerkBehaviour)BaseGameLogic.GetPlayer().gameObject.AddComponent(typeof(SpeedUpPerkBehaviour));
				break;
			case EPerkType.Armor:
				perkBehaviour = (PerkBehaviour)BaseGameLogic.GetPlayer().gameObject.AddComponent(typeof(ArmorPerkBehaviour));
				break;
			case EPerkType.Health:
				perkBehaviour = (PerkBehaviour)BaseGameLogic.GetPlayer().gameObject.AddComponent(typeof(HealthPerkBehaviour));
				break;
			case EPerkType.AirStrike:
				perkBehaviour = (PerkBehaviour)BaseGameLogic.GetPlayer().gameObject.AddComponent(typeof(AirStrikePerkBehaviour));
				break;
			case EPerkType.ShahidBelt:
				perkBehaviour = (PerkBehaviour)BaseGameLogic.GetPlayer().gameObject.AddComponent(typeof(ShahidBeltPerkBehaviour));
				break;
			case EPerkType.MaxHealth:
				perkBehaviour = (PerkBehaviour)BaseGameLogic.GetPlayer().gameObject.AddComponent(typeof(HealthMaxPerkBehaviour));
				break;
			case EPerkType.RapidOfFire:
				perkBehaviour = (PerkBehaviour)BaseGameLogic.GetPlayer().gameObject.AddComponent(typeof(RapidOfFirePerkBehaviour));
				break;
			case EPerkType.IncreaseDamage:
				perkBehaviour = (PerkBehaviour)BaseGameLogic.GetPlayer().gameObject.AddComponent(typeof(IncreaseDamagePerkBehaviour));
				break;
			default:
				Debug.LogError("ERROR: PerkPickupController: unknown perk type, add logic, perkType = " + perkPickupableObjectController.PerkType);
				break;
		}
		
		// Activate receives the pickup itself, so the behaviour can read values such as Duration,
		// Value or subclass settings from it.
		perkBehaviour.Activate(perkPickupableObjectController);
		
		// Runs after Activate, so the pickup is still in place while the behaviour is being set
		// up.
		base.Pickup(basePickupableObjectController);
	}
}
