/*
 * Swaps the character's weapon when a weapon pickup is collected. DoAwake finds the owning
 * CharacterController, and Setup must then cache its weapon anchor, which Pickup relies on. Pickup
 * clones the weapon prefab, announces the change and mounts the clone as the current weapon. For a
 * player, it also applies the speed penalty before base fires the destroy event.
 */
using UnityEngine;

public class WeaponPickupController : BasePickupController
{
	[SerializeField] protected CharacterController parent;
	private Transform weaponAnchorTransform;

	protected override void DoAwake()
	{
		base.DoAwake();
		
		parent = gameObject.GetComponent<CharacterController>();
	}
	
	public override void Setup()
	{
		base.Setup();

		weaponAnchorTransform = parent.WeaponAnchorTransform;
	}

	public override void Pickup(BasePickupableObjectController basePickupableObjectController)
	{
		WeaponPickupableObjectController weaponPickupableObjectController = (WeaponPickupableObjectController)basePickupableObjectController;
		
		if (weaponPickupableObjectController != null)
		{
			// The enum formats as its name, so a WeaponType value X loads Prefabs/Weapons/X.
			GameObject weaponGameObject = ResourcesManager.Load(string.Format("Prefabs/Weapons/{0}", weaponPickupableObjectController.WeaponType)) as GameObject;
			GameObject weaponGameObjectClone = Object.Instantiate(weaponGameObject);
			
			BaseWeaponController oldWeaponController = parent.CharacterData.CurrWeaponController;
			BaseWeaponController newWeaponController = weaponGameObjectClone.GetComponent<BaseWeaponController>();
			// Fired immediately and before CurrWeaponController is reassigned, so listeners still
			// see the old weapon as current.
			EventsManager.FireImmediate(EGameEvent.OnPlayerWeaponChanged, new WeaponChangedEvent(oldWeaponController, newWeaponController));
			
			parent.CharacterData.CurrWeaponController = newWeaponController;
			newWeaponController.ParentController = parent;
			
			// Clearing the anchor before attaching the clone removes whatever was mounted there
			// without touching the new weapon.
			NGUITools.DestroyChildren(weaponAnchorTransform);
			weaponGameObjectClone.transform.parent = weaponAnchorTransform;
			weaponGameObjectClone.transform.localPosition = Vector3.zero;
			weaponGameObjectClone.transform.localEulerAngles = Vector3.zero;
			weaponGameObjectClone.transform.localScale = Vector3.one;
			
			PlayerCharacterController playerCharacter = parent as PlayerCharacterController;

			if (playerCharacter)
			{
				playerCharacter.SetWeaponSpeedPenalty(newWeaponController.PlayerSpeedPenalty);
			}
		}
		
		base.Pickup(basePickupableObjectController);
	}
}
