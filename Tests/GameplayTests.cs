/*
 * Tests for the player's weapons and perks without a scene. The constructor creates an
 * EventsManager, registers the host prefabs, instantiates and sets up the player and switches off
 * its controller. It also keeps the last weapon-changed event in weaponChanged. Helpers read
 * private fields by reflection, hand a weapon pickup straight to the WeaponPickupController and
 * add and activate a perk component. Each test then checks the held weapon, its attack Parameter,
 * the speed penalty or the fire mode.
 */
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTestBase
{
	readonly PlayerCharacterController player;
	WeaponChangedEvent weaponChanged;

	public GameplayTests()
	{
		// The manager must exist before the constructor subscribes to weapon changes below.
		new GameObject("EventsManager").AddComponent<EventsManager>();
		HostGameplayPrefabs.Register();
		player = Object.Instantiate((GameObject)Resources.Load(HostGameplayPrefabs.PlayerPrefabPath)).GetComponent<PlayerCharacterController>();
		player.Setup();
		player.enabled = false;	// no game UI here to steer it
		EventsManager.AddSimpleDelegate(EGameEvent.OnPlayerWeaponChanged, e => weaponChanged = (WeaponChangedEvent)e);
	}

	static T Field<T>(object target, string name)
	{
		// With DeclaredOnly, each step looks only at one type, and walking BaseType finds private
		// fields that a base class declares.
		for (System.Type type = target.GetType(); ; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (field != null) return (T)field.GetValue(target);
		}
	}

	/// <summary>
	/// The weapon's current attack is the value of its private attack Parameter, modifiers
	/// included.
	/// </summary>
	static float Attack(BaseWeaponController weapon) => Field<Parameter>(weapon, "attack").Value;

	void Pickup(EWeaponType weaponType)
	{
		GameObject pickup = new GameObject("WeaponPickup", typeof(BoxCollider));
		WeaponPickupableObjectController controller = pickup.AddComponent<WeaponPickupableObjectController>();
		// The weapon type is private, so reflection sets which weapon the pickup gives.
		typeof(WeaponPickupableObjectController).GetField("weaponType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, weaponType);
		// Calling Pickup directly skips any collision with the pickup.
		player.GetComponent<WeaponPickupController>().Pickup(controller);
	}

	T ActivatePerk<T>(float value) where T : PerkBehaviour
	{
		PerkPickupableObjectController pickup = new GameObject("PerkPickup", typeof(BoxCollider)).AddComponent<PerkPickupableObjectController>();
		typeof(PerkPickupableObjectController).GetField("value", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pickup, value);
		T perk = player.gameObject.AddComponent<T>();
		// The perk is added to the player and activated with a pickup that carries the given
		// value.
		perk.Activate(pickup);
		return perk;
	}

	[Fact]
	public void SetupHoldsTheDefaultWeaponUnderTheSkinsWeaponAnchor()
	{
		BaseWeaponController weapon = player.PlayerCharacterData.CurrWeaponController;

		Assert.Equal(EWeaponType.Pistol, weapon.EWeaponType);
		Assert.Same(player.PlayerSkinController.WeaponAnchorTransform, weapon.transform.parent);
		Assert.Same(player, weapon.ParentController);
		// The player's speed penalty is taken from the weapon it holds.
		Assert.Equal(weapon.PlayerSpeedPenalty, Field<float>(player, "weaponSpeedPenalty"));
	}

	[Fact]
	public void WeaponPickupSwitchesWeaponAndPenaltyAndRaisesWeaponChanged()
	{
		BaseWeaponController pistol = player.PlayerCharacterData.CurrWeaponController;

		Pickup(EWeaponType.Rifle);

		BaseWeaponController rifle = player.PlayerCharacterData.CurrWeaponController;
		Assert.Equal(EWeaponType.Rifle, rifle.EWeaponType);
		Assert.Same(player.PlayerSkinController.WeaponAnchorTransform, rifle.transform.parent);
		Assert.Same(player, rifle.ParentController);
		// The rifle's penalty, 0.2, replaces the pistol's.
		Assert.Equal(0.2f, Field<float>(player, "weaponSpeedPenalty"));
		Assert.Same(pistol, weaponChanged.OldWeapon);
		Assert.Same(rifle, weaponChanged.NewWeapon);
		Engine.Frame();
		// Unity's == null is true for the destroyed pistol one frame after the swap.
		Assert.True(pistol == null);
	}

	[Fact]
	public void IncreaseDamageMovesItsModificatorToTheNewWeapon()
	{
		BaseWeaponController pistol = player.PlayerCharacterData.CurrWeaponController;
		ActivatePerk<IncreaseDamagePerkBehaviour>(5f);
		// The pistol's 10 plus the perk's 5 gives 15.
		Assert.Equal(15f, Attack(pistol));

		Pickup(EWeaponType.Rifle);

		// The modifier leaves the pistol, which returns to 10, and the rifle's 20 becomes 25.
		Assert.Equal(10f, Attack(pistol));
		Assert.Equal(25f, Attack(player.PlayerCharacterData.CurrWeaponController));
	}

	[Fact]
	public void FireBulletsEndsOnWeaponChange()
	{
		BaseWeaponController pistol = player.PlayerCharacterData.CurrWeaponController;
		FireBulletsPerkBehaviour perk = ActivatePerk<FireBulletsPerkBehaviour>(1f);
		Assert.True(Field<bool>(pistol, "isFireMode"));
		// In fire mode, the pistol's attack goes from 10 to 20.
		Assert.Equal(20f, Attack(pistol));

		Pickup(EWeaponType.Rifle);

		// The swap ends fire mode on the old weapon and restores its attack of 10.
		Assert.False(Field<bool>(pistol, "isFireMode"));
		Assert.Equal(10f, Attack(pistol));
		// The new weapon does not inherit fire mode and keeps its own 20.
		Assert.False(Field<bool>(player.PlayerCharacterData.CurrWeaponController, "isFireMode"));
		Assert.Equal(20f, Attack(player.PlayerCharacterData.CurrWeaponController));
		Engine.Frame();
		// The perk component is gone one frame after the weapon change.
		Assert.True(perk == null);
	}
}
