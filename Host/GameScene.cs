using System.Collections.Generic;
using UnityEngine;
using static Host.Designer;

namespace Host
{
	/// <summary>The "Game" scene as laid out in the editor: managers first, the world, then the interface with GameUIManager last.</summary>
	public static class GameScene
	{
		public const string PlayerPrefabPath = "Prefabs/Characters/Player";

		public static void Register()
		{
			Resources.RegisterPrefab("GAv4", () => Node<GoogleAnalyticsV4>("GAv4").gameObject);
			Resources.RegisterPrefab("Prefabs/MapObjects/Trash/FireBorder", FireBorder);
		}

		static GameObject FireBorder()
		{
			var border = Node<FireBorderController>("FireBorder");
			var trigger = border.gameObject.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.center = new Vector3(0f, 1f, -5f);
			trigger.size = new Vector3(200f, 2f, 10f);
			border.Set("damage", 1f)
				.Set("highPerformanceDeviceGroup", Node("HighPerformanceDevices", border.transform).transform)
				.Set("weakDeviceGroup", Node("WeakDevices", border.transform).transform);
			return border.gameObject;
		}

		public static void Build()
		{
			Node<EventsManager>("EventsManager");
			var logic = Node<BaseGameLogic>("GameLogic");
			var map = Node("Map").transform;
			var ground = Node<BoxCollider>("Ground", map, 0f, -0.5f, 0f);
			ground.gameObject.layer = LayerMask.NameToLayer("Terrain");
			ground.size = new Vector3(400f, 1f, 4000f);
			var light = Node<Light>("Directional Light", null, 0f, 20f, 0f);
			light.transform.eulerAngles = new Vector3(50f, -30f, 0f);

			var camera = Node<Camera>("Main Camera", null, 0f, 30f, -15f);
			camera.tag = "MainCamera";
			camera.orthographic = true;
			camera.orthographicSize = 10f;
			camera.nearClipPlane = 0.3f;
			camera.farClipPlane = 1000f;
			var recorder = camera.gameObject.AddComponent<Moments.Recorder>();
			recorder.m_Width = 320;
			recorder.m_Height = 200;
			camera.gameObject.AddComponent<GameCameraController>()
				.Set("mCamera", camera)
				.Set("cameraSize", 10f)
				.Set("cameraEulerAngles", new MapCameraEulerAngles { x = 300f, y = 0f })
				.Set("forwardPlayerDistance", 3f)
				.Set("constraitBound", new Bounds(new Vector3(0f, 15f, 27f), new Vector3(20f, 0f, 20f)));

			var pickups = Engine.BuildAsset(GameWorld.BuildPickups);
			var generator = Node<GameWorldGenerator>("WorldGenerator", map);
			generator.Set("mapObjectTransform", map).Set("allGameWorldZones", GameWorld.Link(Engine.BuildAsset(() => Zone("ChurchZone", pickups, GameWorld.Church)),
				Engine.BuildAsset(() => Zone("TowerZone", pickups, GameWorld.Tower)), Engine.BuildAsset(() => Zone("CarPoliceZone", pickups, GameWorld.CarPolice))));

			logic.Set("gameWorldGenerator", generator)
				.Set("mapObjectTransform", map)
				.Set("playerPrefab", Resources.Load<GameObject>(PlayerPrefabPath))
				.Set("lights", new List<Light> { light })
				.Set("allEntityByTimeSpawns", GameWorld.DropTable(pickups))
				.Set("permanentPerks", GameWorld.PermanentPerks(pickups))
				.Set("maxSpawnedCharacters", 20)
				.Set("maxDistanceToPlayerForRemoveFromMap", 40);
			GameEnemies.Build(camera, map);

			var fx = Node<GameFXManager>("FXManager");
			fx.Set("enemyDamageParticleSystem", Effect("EnemyDamageFX", fx.transform))
				.Set("playerTakeDamageParticleSystem", Effect("PlayerDamageFX", fx.transform))
				.Set("barrierSparksParticleSystem", Effect("BarrierSparksFX", fx.transform));

			GameInterface.Build(light);
		}

		/// <summary>A zone of the world, 100 units long on z, with the player's spawn point in its middle, a map spawner near its start and one ahead of the spawn point (their pickups last 30 s, so the next zone loads 10 before the end), and a barrier.</summary>
		static GameWorldZone Zone(string name, GameWorld.Pickups pickups, System.Func<Transform, BarrierController> barrier)
		{
			var zone = Node<GameWorldZone>(name);
			zone.Set("playerSpawn", Node<GameEntity>("PlayerSpawn", zone.transform))
				.Set("distanceWhenNeedLoadNewGameZone", 10f)
				.Set("startGameZoneTransform", Node("Start", zone.transform, 0f, 0f, -50f).transform)
				.Set("endGameZoneTransfrom", Node("End", zone.transform, 0f, 0f, 50f).transform);
			GameWorld.MapSpawner(zone.transform, pickups, 0f, -40f);
			GameWorld.MapSpawner(zone.transform, pickups, 0f, 15f);
			barrier(zone.transform);
			return zone;
		}

		public static ParticleSystem Effect(string name, Transform parent)
		{
			var ps = Node<ParticleSystem>(name, parent);
			ps.gameObject.SetActive(false);
			return ps;
		}
	}
}
