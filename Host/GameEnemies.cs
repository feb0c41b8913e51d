using System.Collections.Generic;
using UnityEngine;
using static Host.Designer;

namespace Host
{
	/// <summary>The Game scene's zombies as a designer lays them out: a prototype for each AI kind, and a spawn zone on each side of the camera.</summary>
	public static class GameEnemies
	{
		public static void Build(Camera camera, Transform map)
		{
			var zombie = Engine.BuildAsset(() => Zombie<BaseEnemyAI>("Zombie", 20, 10f, 2f, 10));
			var runner = Engine.BuildAsset(() => Zombie<MoveAndDeadAI>("Runner", 20, 10f, 3f, 15));
			runner.GetComponent<MoveAndDeadAI>().Set("distanceToPlayerWhenTryAttackHim", 5f);
			var hunter = Engine.BuildAsset(() => Zombie<HunterAI>("Hunter", 30, 10f, 3f, 20));
			hunter.GetComponent<HunterAI>().Set("distanceForMoving", 3f).Set("stopTime", 1f);
			var bomber = Engine.BuildAsset(() => Zombie<BomberAI>("Bomber", 10, 30f, 2f, 20));
			bomber.GetComponent<BomberAI>().Set("explosionAudioClip", new AudioClip { name = "zombie_explosion" });
			var golden = Engine.BuildAsset(() => Zombie<GoldenAI>("Golden", 30, 0f, 4f, 50));
			golden.GetComponent<GoldenAI>().Set("boostSpeed", Number(6f)).Set("distanceToPlayer", 5f);
			// The big one falls apart into two zombies when it dies.
			var big = Engine.BuildAsset(() => Zombie<BaseEnemyAI>("Big", 60, 20f, 1.5f, 30));
			big.ZombieData.spawnedZombieOnDead = zombie;
			big.ZombieData.spawnDesc = new SpawnDesc { intervalTime = 0.1f, minCountPerSpawn = 1, maxCountPerSpawn = 1, maxSpawnCount = 2 };

			var enemies = Node("Enemies", map).transform;
			Zone(ESpawnZoneType.Top, camera, enemies, new Vector2(40f, 2f), Wave(1, zombie, 2f), Wave(20, big, 15f));
			Zone(ESpawnZoneType.Right, camera, enemies, new Vector2(2f, 30f), Wave(5, runner, 5f));
			Zone(ESpawnZoneType.Left, camera, enemies, new Vector2(2f, 30f), Wave(9, hunter, 5f));
			Zone(ESpawnZoneType.Bottom, camera, enemies, new Vector2(40f, 2f), Wave(13, bomber, 5f), Wave(17, golden, 20f));
		}

		/// <summary>A zombie: the controller and its AI on a capsule with a nav agent and a voice, blood, and two skins under the mesh group.</summary>
		static EnemyCharacterController Zombie<TAI>(string name, int health, float attack, float speed, int score) where TAI : BaseEnemyAI
		{
			var zombie = Node<EnemyCharacterController>(name);
			var go = zombie.gameObject;
			var ai = go.AddComponent<TAI>();
			var agent = go.AddComponent<NavMeshAgent>();
			agent.speed = speed;
			var collider = go.AddComponent<CapsuleCollider>();
			collider.center = new Vector3(0f, 1f, 0f);
			var mesh = Node("MeshGroup", zombie.transform).transform;

			var animatorController = new RuntimeAnimatorController();
			animatorController.SetDefault("animationSpeed", 1f);
			animatorController.SetDefault("damageAnimDuration", 1f);
			animatorController.AddEvent("dead", 1f, "OnDeadAnimationFinish");
			var skins = new List<Transform>();
			for (int i = 1; i <= 2; i++)
			{
				var animator = Node<Animator>("Skin" + i, mesh);
				animator.runtimeAnimatorController = animatorController;
				animator.gameObject.AddComponent<EnemyUIEventListener>();
				Node<SkinnedMeshRenderer>("Body", animator.transform);
				skins.Add(animator.transform);
			}

			var data = new ZombieCharacterData { speed = Number(speed), attack = Number(attack), spawnDesc = new SpawnDesc() };
			data.Health = health;
			data.MaxHealth = health;
			data.Set("_score", score).Set("firstAttackDelay", 0.1f);
			return zombie.Set("_name", name)
				.Set("enemyAI", ai)
				.Set("navMeshAgent", agent)
				.Set("attackAudioClip", new AudioClip { name = "zombie_attack" })
				.Set("enemyAudioSource", go.AddComponent<AudioSource>())
				.Set("bloodSpotParticleSystem", Node<ParticleSystem>("BloodSpot", zombie.transform))
				.Set("bloodPlumeParticleSystem", Node<ParticleSystem>("BloodPlume", zombie.transform))
				.Set("meshGroupTransform", mesh)
				.Set("skins", skins)
				.Set("zombieData", data);
		}

		static SpawnZoneDescription Wave(int startSpawnTime, EnemyCharacterController prototype, float intervalTime) => new SpawnZoneDescription
		{
			startSpawnTime = startSpawnTime,
			prototypeCtrl = prototype,
			spawnDesc = new SpawnDesc { intervalTime = intervalTime, minCountPerSpawn = 1, maxCountPerSpawn = 1, maxSpawnCount = 1000 },
		};

		static void Zone(ESpawnZoneType type, Camera camera, Transform enemies, Vector2 size, params SpawnZoneDescription[] waves)
		{
			Node<SpawnZoneController>("SpawnZone" + type)
				.Set("camera", camera)
				.Set("spawnZoneType", type)
				.Set("spawnAreaSize", size)
				.Set("parentTransformForSpawned", enemies)
				.Set("spawnZoneDescriptions", new List<SpawnZoneDescription>(waves));
		}

		static Parameter Number(float value) => new Parameter().Set("baseValue", value).Set("_value", value);
	}
}
