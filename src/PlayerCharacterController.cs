/*
 * Drives the player character in Unity. It clones editor-set stats, spawns the selected skin
 * prefab and a default weapon under their anchors, and each update turns joystick input into
 * camera-relative movement kept inside the camera bounds. That movement goes through a
 * NavMeshAgent, and the same input feeds the animator parameters. Setup must run before updates,
 * because DoUpdate reads playerData, which SetupPlayerCharacterData fills. Damage passes through
 * armor and defence, lowers health and applies a timed speed-down modifier. EventsManager events
 * keep the current weapon, end-of-game stop and shot animation in sync.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerCharacterController : CharacterController
{
	#region editor variables
	[SerializeField] protected bool isGodMode;
	/// <summary>
	/// Template stats. SetupPlayerCharacterData works on a Clone of this object rather than on it
	/// directly, so the serialized template is not what runtime code mutates.
	/// </summary>
	[SerializeField] protected PlayerCharacterData initPlayerCharacterData = new PlayerCharacterData();
	[SerializeField] protected Transform skinAnchorTransform;
	/// <summary>
	/// Scales only the value written to the animator "speed" float in MoveCoroutine, so walk
	/// animation playback can be tuned without changing actual movement speed.
	/// </summary>
	[SerializeField] protected float speedLocomotionAnimationFactor = 1.0f;
	/// <summary>
	/// Turned into the Resources path "Prefabs/Weapons/{type}" by AddDefaultWeapon.
	/// </summary>
	[SerializeField] protected EWeaponType defaultEWeaponType;

	[SerializeField] protected NavMeshAgent navMeshAgent;
	[SerializeField] protected NavMeshObstacle navMeshObstacle;
	[SerializeField] protected Collider collider;
	[SerializeField] protected Rigidbody rigidBody;

	[SerializeField] protected ParticleSystem bloodSpotParticleSystem;

	[SerializeField] protected ParticleSystem perkTNTParticleSystem;
	public ParticleSystem PerkTNTParticleSystem { get { return perkTNTParticleSystem; } }

	[SerializeField] protected ParticleSystem perkAirStrikeParticleSystem;
	public ParticleSystem PerkAirStrikeParticleSystem { get { return perkAirStrikeParticleSystem; } }

	[SerializeField] protected GameObject perkAirStrikeTimerPointerPrefab;
	public GameObject PerkAirStrikeTimerPointerPrefab { get { return perkAirStrikeTimerPointerPrefab; } }
	#endregion

	#region private variables
	/// <summary>
	/// Fraction of speed lost to the current weapon. Speed is multiplied by (1 - penalty): speed 5
	/// with penalty 0.2 moves at 4.
	/// </summary>
	private float weaponSpeedPenalty = 0;
	private Animator animator;
	/// <summary>
	/// Fetched lazily from the skin. Because PlayerSkinController spawns the skin when it is
	/// missing, the first read here can instantiate a prefab.
	/// </summary>
	protected Animator Animator {
		get {
			if(animator == null && PlayerSkinController) animator = PlayerSkinController.Animator;
			return animator;
		}
	}
	private PlayerSkinController playerSkinController;
	/// <summary>
	/// Reading this instantiates the selected skin if none exists yet, so WeaponAnchorTransform and
	/// Animator always go through a spawned skin.
	/// </summary>
	public PlayerSkinController PlayerSkinController {
		get {
			if(!playerSkinController) AddPlayerSkin();
			return playerSkinController;
		}
	}
	public override Transform WeaponAnchorTransform { get { return PlayerSkinController.WeaponAnchorTransform; } }
	/// <summary>
	/// Non-null while a MoveCoroutine started by PlayerMoving runs. The coroutine clears it on its
	/// last step, and PlayerMoving starts no new one until then.
	/// </summary>
	private Coroutine moveCoroutine;
	#endregion

	#region data variables
	private PlayerCharacterData playerData;
	public PlayerCharacterData PlayerCharacterData { get { return playerData; } }

	/// <summary>
	/// Stays null when speedDownFromDamage is 0, which turns off slowing on hit.
	/// </summary>
	private StatModificatorMultiplier speedDownModificator = null;
	/// <summary>
	/// Non-null only while a slow is active. DoUpdate ticks it and removes the modifier when it
	/// runs out.
	/// </summary>
	private Timer speedDownTimer = null;

	private BasePickupController[] pickupControllers;
	/// <summary>
	/// Re-queried whenever the cache is empty, so an object without pickup components calls
	/// GetComponents on every access.
	/// </summary>
	protected BasePickupController[] PickupControllers {
		get {
			if(pickupControllers == null || pickupControllers.Length == 0) pickupControllers = GetComponents<BasePickupController>();
			return pickupControllers;
		}
	}
	#endregion

	public void SetWeaponSpeedPenalty(float weaponSpeedPenalty) {
		this.weaponSpeedPenalty = weaponSpeedPenalty;
	}

	/// <summary>
	/// Data setup must come first: it creates the skin, whose Animator CheckWeapon needs, and sets
	/// the current weapon that CheckWeapon reads.
	/// </summary>
	public void Setup() {
		SetupPlayerCharacterData();
		CheckWeapon();
	}

	#region player controller functions
	/// <summary>
	/// Fires the animator trigger "Has" + weapon type. The current weapon wins when no argument is
	/// given, the argument is used otherwise, and "HasNone" fires when both are null.
	/// </summary>
	private void CheckWeapon(BaseWeaponController baseWeaponController = null) {
		if(baseWeaponController == null && PlayerCharacterData.CurrWeaponController != null) Animator.SetTrigger(string.Format("Has{0}", PlayerCharacterData.CurrWeaponController.EWeaponType));
		else if(baseWeaponController != null) Animator.SetTrigger(string.Format("Has{0}", baseWeaponController.EWeaponType));
		else Animator.SetTrigger(string.Format("Has{0}",  EWeaponType.None));
	}

	/// <summary>
	/// speedDownFromDamage is a percentage: 30 becomes a 0.3 multiplier argument. The skin is added
	/// before the weapon because the weapon is parented to the skin's anchor. characterData then
	/// points at the same data object, so the base class sees the same health and stats.
	/// </summary>
	private void SetupPlayerCharacterData() {
		playerData = (PlayerCharacterData)initPlayerCharacterData.Clone();
		if(playerData.speedDownFromDamage != 0) {
			speedDownModificator = new StatModificatorMultiplier(false, playerData.speedDownDuration, (float)playerData.speedDownFromDamage / 100.0f);
		} else {
			speedDownModificator = null;
		}

		AddPlayerSkin();
		playerData.CurrWeaponController = AddDefaultWeapon();
		// Requires the default weapon prefab to load, since AddDefaultWeapon returns null
		// otherwise.
		weaponSpeedPenalty = playerData.CurrWeaponController.PlayerSpeedPenalty;

		characterData = playerData;

		SetupPickupControllers();
	}

	private void SetupPickupControllers() {
		for(int i = 0; i < PickupControllers.Length; ++i) {
			PickupControllers[i].Setup();
		}
	}

	/// <summary>
	/// The prefab comes from PlayerData.Instance.SkinId looked up in AllSkinsIds. It is parented to
	/// skinAnchorTransform with a zero local position and rotation and unit scale.
	/// </summary>
	private void AddPlayerSkin() {
		if(!playerSkinController) {
			GameObject playerSkinGo = ResourcesManager.Load(PlayerData.Instance.AllSkinsIds[PlayerData.Instance.SkinId].GetPrefabPath()) as GameObject;
			GameObject playerSkinInstanceGO = Instantiate(playerSkinGo);
			Transform playerSkinTransform = playerSkinInstanceGO.transform;
			playerSkinTransform.parent = skinAnchorTransform;
			playerSkinTransform.localPosition = Vector3.zero;
			playerSkinTransform.localEulerAngles = Vector3.zero;
			playerSkinTransform.localScale = Vector3.one;
			playerSkinController = playerSkinTransform.GetComponent<PlayerSkinController>();
		}
	}

	/// <summary>
	/// Returns null when no prefab exists at the built path.
	/// </summary>
	private BaseWeaponController AddDefaultWeapon() {
		GameObject weaponGo = ResourcesManager.Load(string.Format("Prefabs/Weapons/{0}", defaultEWeaponType)) as GameObject;
		if(weaponGo != null) {
			GameObject weaponInstanceGO = Instantiate(weaponGo);
			Transform weaponTransform = weaponInstanceGO.transform;
			weaponTransform.parent = PlayerSkinController.WeaponAnchorTransform;
			weaponTransform.localPosition = Vector3.zero;
			weaponTransform.localEulerAngles = Vector3.zero;
			weaponTransform.localScale = Vector3.one;
			return weaponTransform.GetComponent<BaseWeaponController>();
		}
		return null;
	}
	#endregion

	#region global controller functions
	/// <summary>
	/// Keep this list matching RemoveAllEventsListeners so no handler stays registered after
	/// removal.
	/// </summary>
	protected override void SetupAllEventsListeners() {
		base.SetupAllEventsListeners();

		EventsManager.AddSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
		EventsManager.AddSimpleDelegate(EGameEvent.OnGameEntitySpawn, OnGameEntitySpawn);
		EventsManager.AddSimpleDelegate(EGameEvent.OnPlayerWeaponChanged, OnPlayerWeaponChanged);
	}

	protected override void RemoveAllEventsListeners() {
		base.RemoveAllEventsListeners();

		EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameStateChanged, OnGameStateChanged);
		EventsManager.RemoveSimpleDelegate(EGameEvent.OnGameEntitySpawn, OnGameEntitySpawn);
		EventsManager.RemoveSimpleDelegate(EGameEvent.OnPlayerWeaponChanged, OnPlayerWeaponChanged);
	}

	/// <summary>
	/// Adopts a new weapon only if it belongs to this character, and clears the weapon only when
	/// this character's weapon was dropped for nothing. CheckWeapon refreshes the animator in every
	/// case.
	/// </summary>
	private void OnPlayerWeaponChanged(System.Object eventDesc) {
		WeaponChangedEvent weaponChangedEvent = (WeaponChangedEvent)eventDesc;

		if(weaponChangedEvent.NewWeapon != null && weaponChangedEvent.NewWeapon.ParentController == this) {
			PlayerCharacterData.CurrWeaponController = weaponChangedEvent.NewWeapon;
		} else if(weaponChangedEvent.NewWeapon == null && weaponChangedEvent.OldWeapon != null && weaponChangedEvent.OldWeapon.ParentController == this) {
			PlayerCharacterData.CurrWeaponController = null;
		}
		CheckWeapon();
	}

	/// <summary>
	/// While health is above zero the player moves. On the first frame at zero or below it plays
	/// die audio, sets "dead" and plays blood; the "dead" check keeps that from repeating.
	/// </summary>
	protected override void DoUpdate() {
		base.DoUpdate();

		if(playerData.Health > 0) {
			PlayerMoving();
		} else if(playerData.Health <= 0 && !Animator.GetBool("dead")) {
			playerSkinController.PlayRandomDieAudioClips();
			Animator.SetBool("dead", true);
			bloodSpotParticleSystem.Play();
		}

		if(speedDownTimer != null) {
			speedDownTimer.UpdateTime();
			if(speedDownTimer.GetLeftTime() <= 0) {
				playerData.speed.RemoveModificator(speedDownModificator);
				speedDownTimer = null;
			}
		}
	}

	/// <summary>
	/// Only OnDrawGizmos reads these two fields.
	/// </summary>
	private Vector3 mousePositionInWorld;
	private Vector3 check;

	private void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawLine(mousePositionInWorld, check);
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(check, check + Vector3.back);
	}

	/// <summary>
	/// The joystick vector is mapped onto the XZ plane and normalized, so partial stick deflection
	/// still moves at full speed. The step is made camera-relative, scaled by speed, weapon penalty
	/// and frame time, then clamped to the camera bounds.
	/// </summary>
	private void PlayerMoving() {
		Vector3 dir = (new Vector3(GameUIManager.Instance.JoystickReposition.x, 0, GameUIManager.Instance.JoystickReposition.y).normalized);
		Vector3 motion = BaseGameLogic.GameCameraController.GetCameraRelativeDirection(dir) * playerData.speed.Value * (1 - weaponSpeedPenalty) * Time.deltaTime;

		navMeshAgent.speed = playerData.speed.Value * (1 - weaponSpeedPenalty);

		Vector3 motionRestrictedByCameraBounds = BaseGameLogic.GameCameraController.GetClosestCameraBoundsPosition(Transfrom.position + motion);

		// With no input the motion is forced to zero even if clamping would have shifted the
		// position.
		motion = (dir != Vector3.zero) ? motionRestrictedByCameraBounds - Transfrom.position : Vector3.zero;

		// Motion is computed every frame but sent only when the previous coroutine has finished.
		// Frames in between are dropped.
		if(moveCoroutine == null) {
			moveCoroutine = StartCoroutine(MoveCoroutine(motion));
		}

		// Facing comes from the second joystick and is independent of the movement direction.
		Vector3 screenDir = BaseGameLogic.GameCameraController.GetCameraRelativeRotationForPlayer(new Vector3(GameUIManager.Instance.JoystickRotation.x, 0, GameUIManager.Instance.JoystickRotation.y));
		Vector3 look = transform.localPosition + screenDir;

		Transfrom.LookAt(look);

		// Turns motion relative to facing into strafe blend values, with X for right/left and Y
		// for forward/back. Motion straight ahead gives angle 0 and cross.y 0, so 90 is used: X 0,
		// Y 1. Motion to the right gives cross.y > 0 and angle 90, so 0 is used: X 1, Y 0. Motion
		// to the left gives cross.y < 0 and 90+90=180: X -1, Y 0.
		if(motion != Vector3.zero) {
			Vector3 cross = Vector3.Cross(Transfrom.forward, motion);
			float angle = Vector3.Angle(Transfrom.forward, motion);
			if(cross.y > 0 && angle <= 90)
				angle = 90 - angle;
			else if(cross.y > 0 && angle > 90)
				angle = -(angle - 90);
			else if(cross.y <= 0)
				angle += 90;

			float faceDirX = Mathf.Cos(Mathf.Deg2Rad * angle);
			float faceDirY = Mathf.Sin(Mathf.Deg2Rad * angle);

			// Parameters are written only when they change.
			if(Animator.GetFloat("rotationX") != faceDirX)
				Animator.SetFloat("rotationX", faceDirX);
			if(Animator.GetFloat("rotationY") != faceDirY)
				Animator.SetFloat("rotationY", faceDirY);
		} else {
			if(Animator.GetFloat("rotationX") != 0)
				Animator.SetFloat("rotationX", 0);
			if(Animator.GetFloat("rotationY") != 0)
				Animator.SetFloat("rotationY", 0);
		}
	}

	/// <summary>
	/// A step above 0.05 switches the character to agent mode: the obstacle is disabled, then after
	/// up to three frames the agent is enabled and one more frame passes before Move. Smaller steps
	/// do the reverse and zero the speed. The frame waits keep the agent and obstacle from being
	/// enabled together.
	/// </summary>
	private IEnumerator MoveCoroutine(Vector3 movementOffset) {
		if(movementOffset.magnitude > 0.05f) {
			if(!navMeshAgent.enabled) {
				// The loop normally exits after one frame, once the obstacle reads as disabled.
				int tries = 3;
				do {
					navMeshObstacle.enabled = false;
					tries--;
					yield return null;
				} while(navMeshObstacle.enabled && tries > 0);

				navMeshAgent.enabled = true;
				yield return null;
			}

			float speedValue = playerData.speed.Value * (1 - weaponSpeedPenalty) * speedLocomotionAnimationFactor;

			if(Animator.GetFloat("speed") != speedValue)
				Animator.SetFloat("speed", speedValue);
			
			if(navMeshAgent.enabled) navMeshAgent.Move(movementOffset);
		} else {
			if(!navMeshObstacle.enabled) {
				navMeshAgent.enabled = false;
				yield return null;
				navMeshObstacle.enabled = true;

				if(Animator.GetFloat("speed") != 0)
					Animator.SetFloat("speed", 0);
			}
		}

		// Clearing this lets PlayerMoving start the next step.
		moveCoroutine = null;
	}

	/// <summary>
	/// Armor absorbs first: armor 10 with damage 15 leaves armor 0 and damage 5. Defence is a
	/// fraction, so defence 0.2 gives (int)(5 - 1) = 4, and the cast truncates. God mode still
	/// spends armor and fires the data-changed event but skips health loss and the slow.
	/// </summary>
	public override void TakeDamage(int damage) {
		if(playerData.Armor > 0) {
			if(playerData.Armor >= damage) {
				playerData.Armor -= damage;
				damage = 0;
			} else {
				damage -= playerData.Armor;
				playerData.Armor = 0;
			}
		}

		int trueDamage = (int)(damage - damage * playerData.defence.Value);

		if(!isGodMode) {
			base.TakeDamage(trueDamage);

			// Health bottoms out at 0 instead of going negative.
			PlayerCharacterData.Health = PlayerCharacterData.Health > trueDamage ? PlayerCharacterData.Health - trueDamage : 0;
			AddSpeedDownModificator();
		}
		EventsManager.Fire(EGameEvent.OnPlayerDataChanged, PlayerCharacterData);
	}

	/// <summary>
	/// A repeat hit removes and re-adds the modifier with a fresh timer, so slows restart rather
	/// than stack.
	/// </summary>
	private void AddSpeedDownModificator() {		
		if(speedDownModificator != null) {
			if(speedDownTimer != null) { // speedDownModificator already added
				playerData.speed.RemoveModificator(speedDownModificator);
			}
			playerData.speed.AddModificator(speedDownModificator);

			speedDownTimer = new Timer(speedDownModificator.Duration);
		}
	}

	public virtual void AddScore(int score) {
		playerData.score += score;
		EventsManager.Fire(EGameEvent.OnPlayerDataChanged, PlayerCharacterData);
	}

	#endregion

	#region event functions
	/// <summary>
	/// At end of game a zero offset puts the character in obstacle mode with animator speed 0.
	/// </summary>
	private void OnGameStateChanged(System.Object eventDesc) {
		var eventObj = (GameStateChangedEvent)eventDesc;
		switch(eventObj.NewState) {
			case EGameState.endGame:
				StartCoroutine(MoveCoroutine(Vector3.zero));
				break;
		}
	}

	/// <summary>
	/// Plays the shot animation only for spawns from the current firearm's bullet spawner. The
	/// coroutine is started by name.
	/// </summary>
	private void OnGameEntitySpawn(System.Object eventDesc) {
		SpawnEntityEvent spawnEntityEvent = (SpawnEntityEvent)eventDesc;

		FirearmsWeaponController firearmsWeaponController = PlayerCharacterData.CurrWeaponController as FirearmsWeaponController;
		if(firearmsWeaponController != null && spawnEntityEvent.spawnerController == firearmsWeaponController.BulletSpawnerCtrl && spawnEntityEvent.spawnerController == firearmsWeaponController.BulletSpawnerCtrl) {
			StartCoroutine("ShotAnimationCoroutine");
		}
	}

	/// <summary>
	/// Waits a frame, then matches shot playback to the weapon cooldown. An animation of 0.6 with
	/// cooldown 0.3 gives speed 2; results below 1 become 1. When the animator duration is 0,
	/// shotSpeed keeps its previous value.
	/// </summary>
	private IEnumerator ShotAnimationCoroutine() {
		yield return null;
		
		float shotAnimationDuration = Animator.GetFloat(string.Format("shot{0}Duration", PlayerCharacterData.CurrWeaponController.EWeaponType));
		if(PlayerCharacterData.CurrWeaponController is FirearmsWeaponController) {
			float shotDuration = ((FirearmsWeaponController)PlayerCharacterData.CurrWeaponController).FirearmsWeaponData.coolDown;
			if(shotAnimationDuration != 0) {
				float shotSpeed = shotAnimationDuration / shotDuration;
				shotSpeed = shotSpeed < 1.0f ? 1.0f : shotSpeed;
				Animator.SetFloat("shotSpeed", shotSpeed);
			}
		}

		Animator.SetTrigger("shot");
	}
	#endregion
}
