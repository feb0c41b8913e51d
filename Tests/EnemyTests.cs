using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

public class EnemyTests : HostTestBase
{
	[Fact]
	public void HoldingTheAimFiresAtTheCoolDownAndKillsTheZombieInFrontForItsScore()
	{
		StartGame();
		Run("click TutorialEndButton", "aim 0 1", "frames 2");
		var shots = new List<float>();
		EventsManager.AddSimpleDelegate(EGameEvent.OnGameEntitySpawn, e => { if (((SpawnEntityEvent)e).result is BulletController) shots.Add(Time.time); });
		EnemyCharacterController zombie = Spawn("Zombie", Vector3.forward * 4f);

		Run("seconds 0.9");
		Assert.True(zombie.IsKilled);
		Assert.Equal(2, shots.Count);
		Assert.Contains(Find("FXManager").GetComponentsInChildren<ParticleSystem>(), p => p.name == "EnemyDamageFX(Clone)" && p.isPlaying);
		Assert.Equal(0, Player.PlayerCharacterData.score);
		Run("seconds 1.2");
		Assert.Equal(zombie.Score, Player.PlayerCharacterData.score);
		float coolDown = ((FirearmsWeaponController)Player.PlayerCharacterData.CurrWeaponController).FirearmsWeaponData.coolDown;
		Assert.Equal(5, shots.Count);
		Assert.All(shots.Skip(1).Zip(shots, (next, shot) => next - shot), gap => Assert.InRange(gap, coolDown, coolDown + 2f / 60f));
	}

	[Fact]
	public void WavesComeAtTheirStartTimesFromTheirSidesOutOfPoolsUpToTheMaximum()
	{
		StartGameInLobby();
		Run("click PlayButton", "frames 1");
		Player.Set("isGodMode", true);
		float start = Time.time;
		var spawned = new List<(EnemyCharacterController enemy, string zone, Vector3 viewport)>();
		EventsManager.AddSimpleDelegate(EGameEvent.OnGameEntitySpawn, e =>
		{
			var spawn = (SpawnEntityEvent)e;
			if (spawn.result is EnemyCharacterController enemy)
				spawned.Add((enemy, spawn.spawnerController.transform.parent.name, Camera.main.WorldToViewportPoint(enemy.transform.position)));
		});

		foreach (var (zone, time) in new[] { ("SpawnZoneTop", 1f), ("SpawnZoneRight", 5f), ("SpawnZoneLeft", 9f), ("SpawnZoneBottom", 13f) })
		{
			Engine.Seconds(start + time - 0.1f - Time.time);
			Assert.Empty(Find(zone).GetComponentsInChildren<EnemiesSpawnerController>());
			Engine.Seconds(0.2f);
			Assert.Single(Find(zone).GetComponentsInChildren<EnemiesSpawnerController>());
		}
		Assert.All(spawned.Where(s => s.zone == "SpawnZoneTop"), s => Assert.True(s.viewport.y > 1f));
		Assert.All(spawned.Where(s => s.zone == "SpawnZoneBottom"), s => Assert.True(s.viewport.y < 0f));
		Assert.All(spawned.Where(s => s.zone == "SpawnZoneLeft"), s => Assert.True(s.viewport.x < 0f));
		Assert.All(spawned.Where(s => s.zone == "SpawnZoneRight"), s => Assert.True(s.viewport.x > 1f));
		Assert.Equal(4, spawned.Select(s => s.zone).Distinct().Count());

		// One taken far from the player leaves the map and its pool gives it to the next spawn.
		int count = BaseGameLogic.Instance.AllCharactersInGameCount;
		EnemyCharacterController far = spawned.First(s => s.enemy.Name == "Zombie" && s.enemy.gameObject.activeSelf).enemy;
		far.transform.position = Player.transform.position + Vector3.right * 45f;
		Engine.Frames(1);
		Assert.False(far.gameObject.activeSelf);
		Assert.Equal(count - 1, BaseGameLogic.Instance.AllCharactersInGameCount);
		Engine.Seconds(2f);
		Assert.Same(far, spawned.Last(s => s.enemy.Name == "Zombie").enemy);
		Assert.True(far.gameObject.activeSelf);

		int max = BaseGameLogic.Instance.AllCharactersInGameCount;
		BaseGameLogic.Instance.Set("maxSpawnedCharacters", max);
		int before = spawned.Count;
		for (int i = 0; i < 300; i++)
		{
			Engine.Frame();
			Assert.InRange(BaseGameLogic.Instance.AllCharactersInGameCount, 0, max);
		}

		Player.Set("isGodMode", false);
		Player.TakeDamage(1000);
		Run("frames 3");
		Assert.Equal(EGameState.endGame, BaseGameLogic.Instance.State);
		Assert.Empty(Object.FindObjectsOfType<EnemiesSpawnerController>());
		before = spawned.Count;
		Run("seconds 3");
		Assert.Equal(before, spawned.Count);
	}

	[Fact]
	public void ZombiesBiteHeadOffHuntFleeExplodeAndFallApartAsTheirAIsSay()
	{
		StartGameInLobby();
		Run("click PlayButton", "frames 1");
		foreach (var zone in Object.FindObjectsOfType<SpawnZoneController>()) zone.enabled = false;
		Run("seconds 1");
		PlayerCharacterData data = Player.PlayerCharacterData;
		data.Armor = 5;
		data.defence = new Parameter().Set("baseValue", 0.5f).Set("_value", 0.5f);

		// A bite of 10 after the data's first-attack delay and the wind-up: the armour's 5 go first, defence halves the rest, then the player slows down.
		Prototype("Zombie").ZombieData.Set("firstAttackDelay", 0.2f);
		EnemyCharacterController zombie = Spawn("Zombie", Vector3.forward * 0.6f);
		Run("frames 24");
		Assert.Equal((100, 5), (data.Health, data.Armor));
		Run("frames 3");
		Assert.Equal(0, data.Armor);
		Assert.Equal(98, data.Health);
		Assert.Equal(4f, data.speed.Value);
		zombie.TakeDamage(100);

		// A bomber killed in reach explodes for its attack; out of reach it only dies.
		Spawn("Bomber", Vector3.back * 0.6f).TakeDamage(100);
		Assert.Equal(98 - 15, data.Health);
		Spawn("Bomber", Vector3.back * 5f).TakeDamage(100);
		Assert.Equal(98 - 15, data.Health);
		Player.Set("isGodMode", true);

		// A runner sets off along one axis, past the player, and chases him once he is near.
		EnemyCharacterController runner = Spawn("Runner", new Vector3(12f, 0f, 4f));
		Run("seconds 2");
		Vector3 offset = runner.transform.position - Player.transform.position;
		Assert.Equal(4f, offset.z, 1);
		Assert.InRange(offset.x, 5f, 8f);
		Assert.Equal(3f, runner.CharacterData.speed.Value);
		Run("seconds 2");
		Assert.InRange((runner.transform.position - Player.transform.position).magnitude, 0f, 2.5f);
		Assert.True(runner.CharacterData.speed.Value > 3f);

		// A hunter runs its distance, stands for its stop time, then runs again.
		EnemyCharacterController hunter = Spawn("Hunter", Vector3.back * 12f);
		Vector3 start = hunter.transform.position;
		for (int i = 0; i < 120 && hunter.GetComponent<BaseEnemyAI>().EnemyState != BaseEnemyAI.EEnemyState.stopped; i++) Engine.Frame();
		Vector3 stop = hunter.transform.position;
		Assert.Equal(3f, (stop - start).magnitude, 1);
		Run("seconds 0.9");
		Assert.Equal(stop, hunter.transform.position);
		Run("seconds 0.5");
		Assert.True((hunter.transform.position - stop).magnitude > 0.5f);
		// Its target gone while it stands, it stays when the pause ends.
		var hunterAI = hunter.GetComponent<BaseEnemyAI>();
		for (int i = 0; i < 120 && hunterAI.EnemyState != BaseEnemyAI.EEnemyState.stopped; i++) Engine.Frame();
		hunterAI.SetTarget(null);
		var log = new System.IO.StringWriter();
		System.IO.TextWriter stderr = System.Console.Error;
		System.Console.SetError(log);
		try { Run("seconds 1.5"); } finally { System.Console.SetError(stderr); }
		Assert.DoesNotContain("Exception", log.ToString());
		hunter.TakeDamage(100);

		// A golden one comes near and waits; when the player steps closer it runs off, and once out of sight it is gone.
		EnemyCharacterController golden = Spawn("Golden", new Vector3(-3f, 0f, 8f));
		Run("seconds 2");
		Vector3 waiting = golden.transform.position;
		Assert.InRange((waiting - Player.transform.position).magnitude, 4f, 5f);
		Run("seconds 1");
		Assert.Equal(waiting, golden.transform.position);
		Run("move 0 1", "seconds 0.5", "release move");
		Vector3 seen = Vector3.zero;
		for (int i = 0; i < 900 && golden; i++, Engine.Frame()) seen = Camera.main.WorldToViewportPoint(golden.transform.position);
		Assert.True(golden == null);
		Assert.True(seen.y > 0.99f);	// seen a step before the frame it went out of sight

		// One with the default approach distance of 1 and no animator on its skin runs off too, at its boosted speed.
		EnemyCharacterController prototype = Prototype("Golden");
		prototype.GetComponent<GoldenAI>().Set("distanceToPlayer", 1f);
		foreach (Animator animator in prototype.GetComponentsInChildren<Animator>(true)) Object.DestroyImmediate(animator);
		golden = Spawn("Golden", new Vector3(-3f, 0f, 8f));
		Run("seconds 3");
		waiting = golden.transform.position;
		Assert.InRange((waiting - Player.transform.position).magnitude, 0.5f, 1f);
		Player.transform.position = Vector3.Lerp(Player.transform.position, waiting, 0.8f);
		Run("seconds 0.5");
		Assert.True((golden.transform.position - waiting).magnitude > 2f);
		Assert.Equal(6f, golden.GetComponent<NavMeshAgent>().speed);

		// The big one falls apart into two zombies.
		EnemyCharacterController big = Spawn("Big", Vector3.left * 6f);
		Vector3 spot = big.transform.position;
		big.TakeDamage(100);
		Run("seconds 0.5");
		Assert.Equal(2, Object.FindObjectsOfType<EnemyCharacterController>().Count(e => e.Name == "Zombie" && !e.IsKilled && (e.transform.position - spot).magnitude < 1.5f));
	}

	/// <summary>A prototype of the Game scene's waves, by name.</summary>
	static EnemyCharacterController Prototype(string name) => System.Enum.GetNames(typeof(ESpawnZoneType)).Select(side => Find("SpawnZone" + side).GetComponent<SpawnZoneController>())
		.SelectMany(z => (List<SpawnZoneDescription>)typeof(SpawnZoneController).GetField("spawnZoneDescriptions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(z))
		.Select(d => (EnemyCharacterController)d.prototypeCtrl).First(p => p.Name == name);

	/// <summary>Spawns one zombie of that prototype at an offset from the player, as a zombie's spawner on death does.</summary>
	static EnemyCharacterController Spawn(string name, Vector3 offset)
	{
		EnemyCharacterController prototype = Prototype(name);
		var stacks = BaseGameLogic.Instance.enemisObjectsStacks;
		if (!stacks.ContainsKey(name)) stacks[name] = new GameEntityStack();
		Transform enemies = Find("Enemies").transform;
		var spawner = NGUITools.AddChild<EnemiesSpawnerController>(enemies.gameObject);
		spawner.spawnDesc = SpawnDesc.CreateDefaultSpawn();
		spawner.prototypeCtrl = prototype;
		spawner.Setup((ZombieCharacterData)prototype.ZombieData.Clone(), stacks[name], null, enemies, Vector3.zero);
		Vector3 position = Player.transform.position + offset;
		spawner.transform.position = position;
		Engine.Frames(2);
		return Object.FindObjectsOfType<EnemyCharacterController>().Where(e => e.Name == name).OrderBy(e => (e.transform.position - position).sqrMagnitude).First();
	}
}
