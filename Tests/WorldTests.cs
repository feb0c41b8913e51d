using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : HostTestBase
{
	void Play()
	{
		StartGameInLobby();
		Run("click PlayButton", "frames 3");
	}

	/// <summary>The Game scene's zombies (20 health), brought by a spawner as the spawn zones bring them, held where they come.</summary>
	EnemyCharacterController[] Zombies(Vector3 at, int count)
	{
		var spawner = new GameObject("TestSpawner").AddComponent<SpawnerController>();
		spawner.prototypeCtrl = Object.FindObjectsOfType<SpawnZoneController>().SelectMany(z => (List<SpawnZoneDescription>)typeof(SpawnZoneController)
			.GetField("spawnZoneDescriptions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(z)).First(d => d.prototypeCtrl.Name == "Zombie").prototypeCtrl;
		spawner.spawnDesc = new SpawnDesc { intervalTime = 1f, minCountPerSpawn = count, maxCountPerSpawn = count, maxSpawnCount = count };
		spawner.Setup(new GameEntityStack(), null, Player.transform.parent, Vector3.zero);
		spawner.transform.position = at;
		var before = Object.FindObjectsOfType<EnemyCharacterController>();
		Run("frames 2");
		var zombies = Object.FindObjectsOfType<EnemyCharacterController>().Except(before).ToArray();
		foreach (var zombie in zombies) zombie.GetComponent<NavMeshAgent>().enabled = false;
		return zombies;
	}

	static T Put<T>(T pickup, Vector3 at) where T : Component
	{
		pickup.transform.position = at;
		return pickup;
	}

	static BasePickupableObjectController[] Drops() => Object.FindObjectsOfType<BasePickupableObjectController>().Where(p => p.GetComponentInParent<BaseSpawnerMapObject>() == null).ToArray();

	[Fact]
	public void KillsDropByTheTimeWindowsChancesAndAPermanentPerkAfterTheKillCount()
	{
		Play();
		var zombies = Zombies(Player.transform.position + new Vector3(0f, 0f, 6f), 20);
		// The rolls are seeded with the score, which a kill adds when its dead animation ends: at 0 they beat every chance
		// of the first minute's window, at 20 the first roll (17) is under money's 50.
		zombies[0].TakeDamage(20);
		zombies[1].TakeDamage(20);
		Run("frames 3");
		Assert.Empty(Drops());
		Run("seconds 1.1");
		zombies[2].TakeDamage(20);
		Run("frames 3");
		Assert.IsType<MoneyPickableObjectController>(Assert.Single(Drops()));

		// While the money lies there the table drops nothing more; from the 15th kill a permanent perk's chance, 5 and 3
		// more a kill, is rolled against 17 again: it passes at the 20th.
		foreach (var zombie in zombies.Skip(3).Take(16)) zombie.TakeDamage(20);
		Run("frames 3");
		Assert.Single(Drops());
		zombies[19].TakeDamage(20);
		Run("frames 3");
		Assert.Single(Drops().OfType<PermanentPerkPickupableObjectController>());
		Assert.Equal(2, Drops().Length);
	}

	[Fact]
	public void WalkingOverMoneyAddsCoinsWithAPopupOverAWeaponSwitchesToItOverAPerkAppliesItAndUnpickedOnesExpire()
	{
		Play();
		Vector3 at = Player.transform.position;
		Put(GameWorld.Money(), at + new Vector3(0f, 0f, 2f));
		Put(GameWorld.Weapon(EWeaponType.Rifle), at + new Vector3(0f, 0f, 4f));
		Put(GameWorld.Perk(EPerkType.Health), at + new Vector3(0f, 0f, 6f));
		var left = Put(GameWorld.Money(), at + new Vector3(5f, 0f, 0f));
		Player.TakeDamage(30);

		Run("move 0 1", "seconds 0.5");
		Assert.Equal(20, PlayerData.Instance.Coins);
		Assert.Contains("BonusMoney(Clone)/Label: +20", Screen());
		Run("seconds 1.5", "release move");
		Assert.Equal(EWeaponType.Rifle, Player.PlayerCharacterData.CurrWeaponController.EWeaponType);
		Assert.Equal(100, Player.PlayerCharacterData.Health);
		// A pistol that another character takes leaves the player's animator alone.
		var animator = Player.GetComponentInChildren<Animator>();
		animator.SetBool("HasPistol", false);
		var other = Object.Instantiate((GameObject)Resources.Load("Prefabs/Weapons/Pistol")).GetComponent<BaseWeaponController>();
		EventsManager.FireImmediate(EGameEvent.OnPlayerWeaponChanged, new WeaponChangedEvent(null, other));
		Assert.False(animator.GetBool("HasPistol"));

		Run("seconds 7.5");
		Assert.True(left);
		Run("seconds 1");
		Assert.False(left);
	}

	static float Attack(BaseWeaponController weapon) => ((Parameter)typeof(BaseWeaponController).GetField("attack", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(weapon)).Value;

	[Fact]
	public void PerksTakeEffectAndTheTimedOnesEndAfterTheirDuration()
	{
		Play();
		var data = Player.PlayerCharacterData;
		var pistol = (FirearmsWeaponController)data.CurrWeaponController;
		foreach (var type in new[] { EPerkType.FireBullets, EPerkType.SpeedUp, EPerkType.Armor, EPerkType.MaxHealth, EPerkType.RapidOfFire, EPerkType.IncreaseDamage })
		{
			Put(GameWorld.Perk(type), Player.transform.position);
			Run("frames 2");
		}
		Run("aim 0 1", "frames 2", "release aim");
		Assert.True(Object.FindObjectOfType<BulletController>().transform.Find("FireMode").gameObject.activeSelf);
		Assert.Equal(10f + 10f + 5f, Attack(pistol));
		Assert.Equal(5f + 2f, data.speed.Value);
		Assert.Equal(50, data.Armor);
		Assert.Equal(120, data.MaxHealth);
		Assert.Equal(120, data.Health);
		Assert.Equal(0.5f / 1.5f, pistol.BulletSpawnerCtrl.spawnDesc.intervalTime, 4);

		// Fire bullets and speed up last 10 s; the others stay.
		Run("seconds 10");
		Assert.Equal(10f + 5f, Attack(pistol));
		Assert.Equal(5f, data.speed.Value);
		Assert.Equal(50, data.Armor);
		Run("aim 0 1", "frames 2", "release aim");
		Assert.DoesNotContain(Object.FindObjectsOfType<BulletController>(), b => b.transform.Find("FireMode").gameObject.activeSelf);
	}

	[Fact]
	public void AirStrikeBlastsItsPickupSpotAfterItsDelayAndShahidBeltDefendsThenBlastsAroundThePlayer()
	{
		Play();
		Vector3 spot = Player.transform.position;
		var atSpot = Zombies(spot + new Vector3(3f, 0f, 0f), 1)[0];
		var ahead = Zombies(spot + new Vector3(0f, 0f, 11f), 1)[0];
		// The air strike falls 3 s after the pickup, on the spot where it was picked up.
		Put(GameWorld.Perk(EPerkType.AirStrike), spot);
		Run("frames 2", "move 0 1", "seconds 1", "release move");
		var pointer = Find("AirStrikeTimerPointer(Clone)");
		Assert.Equal(spot, pointer.transform.position);
		Assert.Equal("2", pointer.GetComponentInChildren<UILabel>().text);
		Run("seconds 1.9");
		Assert.False(atSpot.IsKilled);
		Run("seconds 0.2");
		Assert.True(atSpot.IsKilled);
		Assert.False(ahead.IsKilled);

		// The shahid belt gives full defence for 5 s, then blasts 5 around where the player is by then.
		Put(GameWorld.Perk(EPerkType.ShahidBelt), Player.transform.position);
		Run("frames 2");
		Player.TakeDamage(50);
		Assert.Equal(100, Player.PlayerCharacterData.Health);
		Run("move 0 1", "seconds 1", "release move", "seconds 3.9");
		Assert.False(ahead.IsKilled);
		Run("seconds 0.2");
		Assert.True(ahead.IsKilled);
		Player.TakeDamage(50);
		Assert.Equal(50, Player.PlayerCharacterData.Health);
	}

	[Fact]
	public void WalkingOnLoadsTheNextZoneThenDropsTheOneBehindAndABarrierIsHeardOnlyNearby()
	{
		Play();
		Player.Set("isGodMode", true);	// a two-minute walk that the zombies on the way don't end
		var first = Object.FindObjectOfType<GameWorldZone>();
		var sound = first.GetComponentInChildren<BarrierController>().GetComponent<AudioSource>();
		Run("move 0 1", "seconds 6");
		Assert.Single(Object.FindObjectsOfType<GameWorldZone>());
		Assert.Equal(0f, sound.volume);
		Run("seconds 0.5");
		Assert.InRange(sound.volume, 0.1f, 0.9f);
		Run("seconds 3.5");
		Assert.Equal(1f, sound.volume);
		Assert.Equal(2, Object.FindObjectsOfType<GameWorldZone>().Length);
		Run("seconds 3");
		Assert.Equal(0f, sound.volume);

		Run("seconds 107");
		Assert.False(first);
		Assert.Equal(2, Object.FindObjectsOfType<GameWorldZone>().Length);
	}

	[Fact]
	public void StandingInTheFireBorderLosesHealthEachStep()
	{
		Play();
		// A loose crate and a zombie stand in it before the player: each step burns whoever stands there.
		Vector3 inside = FireBorderController.Instance.transform.position + new Vector3(0f, 0f, -5f);
		new GameObject("Crate", typeof(BoxCollider), typeof(Rigidbody)).transform.position = inside;
		Zombies(inside + Vector3.right * 2f, 1)[0].gameObject.AddComponent<Rigidbody>();
		Run("frames 1");
		Player.transform.position = inside;
		Run("frames 1");
		int health = Player.PlayerCharacterData.Health;
		Run("frames 10");
		Assert.Equal(health - 10, Player.PlayerCharacterData.Health);
	}

	[Fact]
	public void ASpawnerBringsASmallBatchOneAFrameOnceThenLeaves()
	{
		Play();
		int spawned = 0;
		EventsManager.AddSimpleDelegate(EGameEvent.OnGameEntitySpawn, e => { if (((SpawnEntityEvent)e).spawnerController.name == "TestSpawner") spawned++; });
		Zombies(Player.transform.position + new Vector3(0f, 0f, 6f), 3);
		Run("seconds 2");
		Assert.Equal(3, spawned);
		Assert.Null(Find("TestSpawner"));
	}
}
