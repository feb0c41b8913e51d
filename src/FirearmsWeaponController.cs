using UnityEngine;

/// <summary>
/// A weapon that shoots bullets through its BulletSpawnerCtrl, one each cool-down, while the
/// player holds the aim stick (or, on the web, the fire key or mouse button) in the game state.
/// Each spawned bullet flies along the holder's facing with the weapon's attack.
/// </summary>
public class FirearmsWeaponController : BaseWeaponController
{
	[SerializeField] protected FirearmsWeaponData firearmsWeaponData = new FirearmsWeaponData();
	[SerializeField] protected SpawnerController bulletSpawnerCtrl;

	// Shots per cool-down: 1, raised by each rapid-of-fire modificator's value.
	private float rapidityOnFire = 1.0f;
	private GameEntityStack bulletsStack = new GameEntityStack();

	public FirearmsWeaponData FirearmsWeaponData { get { return firearmsWeaponData; } }
	public SpawnerController BulletSpawnerCtrl { get { return bulletSpawnerCtrl; } }

	protected bool IsAttacking {
		get {
			if(!(ParentController is PlayerCharacterController) || !BaseGameLogic.Instance || BaseGameLogic.Instance.State != EGameState.game) return false;
			return (GameUIManager.Instance && GameUIManager.Instance.JoystickRotationState != UIJoystickState.undefined) || MouseWebController.CanAttack();
		}
	}

	/// <summary>
	/// A multiplier of 0.5 makes 1.5 shots per cool-down: 0.3 s between shots becomes 0.2 s.
	/// </summary>
	public void AddRapidityOnFireModificator(StatModificatorMultiplier modificator) {
		rapidityOnFire += modificator.Value;
		UpdateShotInterval();
	}

	private void UpdateShotInterval() {
		bulletSpawnerCtrl.spawnDesc.intervalTime = firearmsWeaponData.coolDown / rapidityOnFire;
	}

	protected override void DoStart() {
		base.DoStart();

		// Bullets fly in the holder's world, not along with the weapon.
		bulletSpawnerCtrl.Setup(bulletsStack, new BulletsSpawnChecker(), ParentController ? ParentController.Transfrom.parent : null, Vector3.zero);
		UpdateShotInterval();
		bulletSpawnerCtrl.enabled = false;
	}

	protected override void DoUpdate() {
		base.DoUpdate();

		bool isAttacking = IsAttacking;
		if(bulletSpawnerCtrl.enabled != isAttacking) bulletSpawnerCtrl.enabled = isAttacking;
	}

	protected override void SetupAllEventsListeners() {
		base.SetupAllEventsListeners();

		EventsManager.AddSimpleDelegate(EGameEvent.OnGameEntitySpawn, OnGameEntitySpawn);
	}

	protected override void RemoveAllEventsListeners() {
		base.RemoveAllEventsListeners();

		EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameEntitySpawn, OnGameEntitySpawn);
	}

	private void OnGameEntitySpawn(System.Object eventDesc) {
		SpawnEntityEvent spawnEntityEvent = (SpawnEntityEvent)eventDesc;
		BulletController bullet = spawnEntityEvent.result as BulletController;

		if(bullet != null && spawnEntityEvent.spawnerController == bulletSpawnerCtrl) {
			bullet.poolOnDeath = bulletsStack;
			Vector3 direction = ParentController ? ParentController.Transfrom.forward : Transfrom.forward;
			bullet.Setup(direction, (int)attack.Value, firearmsWeaponData.bulletSpeed, firearmsWeaponData.bulletRange, isFireMode);
		}
	}
}
