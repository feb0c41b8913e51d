using System.Collections.Generic;
using UnityEngine;
using static Host.Designer;

namespace Host
{
	/// <summary>
	/// The world's content as a designer lays it out: the pickups that kills drop and map spawners place, BaseGameLogic's
	/// drop table and permanent perks, the air strike's timer pointer, the barriers and the links between the zones.
	/// </summary>
	public static class GameWorld
	{
		/// <summary>The pickup prototypes of a scene (assets), by kind.</summary>
		public class Pickups
		{
			public MoneyPickableObjectController money;
			public Dictionary<EWeaponType, WeaponPickupableObjectController> weapons = new Dictionary<EWeaponType, WeaponPickupableObjectController>();
			public Dictionary<EPerkType, PerkPickupableObjectController> perks = new Dictionary<EPerkType, PerkPickupableObjectController>();
		}

		// Perk: value, duration, popup key, colour. MaxHealth, RapidOfFire and IncreaseDamage are the permanent perks.
		static readonly Dictionary<EPerkType, (float value, float duration, string key, Color colour)> perks = new Dictionary<EPerkType, (float, float, string, Color)>
		{
			{ EPerkType.FireBullets, (1f, 10f, GameStrings.Game_PickupableObject_popupMessage_FireBalls, Color.red) },
			{ EPerkType.SpeedUp, (2f, 10f, GameStrings.Game_PickupableObject_popupMessage_SpeedUp, Color.cyan) },
			{ EPerkType.Armor, (0.5f, -1f, GameStrings.Game_PickupableObject_popupMessage_Armor, Color.gray) },
			{ EPerkType.Health, (0f, -1f, GameStrings.Game_PickupableObject_popupMessage_FullHealth, Color.green) },
			{ EPerkType.AirStrike, (0f, -1f, GameStrings.Game_PickupableObject_popupMessage_Airstrike, Color.yellow) },
			{ EPerkType.ShahidBelt, (0f, -1f, "Game_PickupableObject_popupMessage_ShahidBelt", Color.magenta) },
			{ EPerkType.MaxHealth, (20f, -1f, GameStrings.Game_PickupableObject_popupMessage_HealthIncreased, Color.green) },
			{ EPerkType.RapidOfFire, (0.5f, -1f, GameStrings.Game_PickupableObject_popupMessage_FiringSpeedIncreased, Color.yellow) },
			{ EPerkType.IncreaseDamage, (5f, -1f, GameStrings.Game_PickupableObject_popupMessage_DamageIncreased, Color.red) },
		};
		static readonly EPerkType[] permanent = { EPerkType.MaxHealth, EPerkType.RapidOfFire, EPerkType.IncreaseDamage };

		public static Pickups BuildPickups()
		{
			var pickups = new Pickups { money = Money() };
			foreach (var type in new[] { EWeaponType.Pistol, EWeaponType.Rifle })
				pickups.weapons[type] = Weapon(type);
			foreach (var type in perks.Keys)
				pickups.perks[type] = Perk(type);
			return pickups;
		}

		/// <summary>Money: no popup of its own, the coins counter shows what it adds.</summary>
		public static MoneyPickableObjectController Money() => Pickup<MoneyPickableObjectController>("MoneyPickup", "", Color.yellow);

		public static WeaponPickupableObjectController Weapon(EWeaponType type) => Pickup<WeaponPickupableObjectController>(type + "Pickup", "Game_PickupableObject_popupMessage_" + type, Color.white).Set("weaponType", type);

		public static PerkPickupableObjectController Perk(EPerkType type)
		{
			var data = perks[type];
			PerkPickupableObjectController perk;
			if (type == EPerkType.AirStrike)
				perk = Pickup<AirStrikePerkPickupableObjectController>("AirStrikePickup", data.key, data.colour)
					.Set("damageWidth", 5f).Set("damageHeight", 5f).Set("damage", 100).Set("timeToActivate", 3f);
			else if (type == EPerkType.ShahidBelt)
				perk = Pickup<ShahidBeldPerkPickupableObjectController>("ShahidBeltPickup", data.key, data.colour)
					.Set("damageRadius", 5f).Set("damage", 100).Set("timeToActivate", 5f).Set("defenceValue", 1);
			else if (System.Array.IndexOf(permanent, type) >= 0)
				perk = Pickup<PermanentPerkPickupableObjectController>(type + "PermanentPickup", data.key, data.colour);
			else
				perk = Pickup<PerkPickupableObjectController>(type + "Pickup", data.key, data.colour);
			return perk.Set("perkType", type).Set("value", data.value).Set("duration", data.duration)
				.Set("perkPickupAudioClip", new AudioClip { name = "perk_pickup" });
		}

		/// <summary>A pickup: a trigger the player walks into and a model whose colour blinks in its last seconds.</summary>
		static T Pickup<T>(string name, string popupKey, Color colour) where T : BasePickupableObjectController
		{
			var pickup = Node<T>(name);
			var trigger = pickup.gameObject.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.center = new Vector3(0f, 1f, 0f);
			trigger.size = new Vector3(1f, 2f, 1f);
			var model = Node<MeshRenderer>("Model", pickup.transform);
			model.sharedMaterial = new Material(new Shader());
			return pickup.Set("renderer", model).Set("popupMessageKey", popupKey).Set("popupMessageColor", colour).Set("timeLiveObject", 10f);
		}

		/// <summary>What kills drop: money, weapons and perks in the first minute, then the stronger perks too.</summary>
		public static EntityByTimeDesc[] DropTable(Pickups p) => new[]
		{
			new EntityByTimeDesc { timeStart = 0f, timeEnd = 60f, descs = new[]
			{
				Drop(p.money, 50f), Drop(p.weapons[EWeaponType.Rifle], 10f), Drop(p.perks[EPerkType.Health], 10f),
				Drop(p.perks[EPerkType.Armor], 10f), Drop(p.perks[EPerkType.SpeedUp], 10f),
			} },
			new EntityByTimeDesc { timeStart = 60f, timeEnd = 100000f, descs = new[]
			{
				Drop(p.money, 30f), Drop(p.weapons[EWeaponType.Rifle], 10f), Drop(p.weapons[EWeaponType.Pistol], 10f),
				Drop(p.perks[EPerkType.FireBullets], 10f), Drop(p.perks[EPerkType.AirStrike], 10f), Drop(p.perks[EPerkType.ShahidBelt], 10f),
				Drop(p.perks[EPerkType.Health], 10f), Drop(p.perks[EPerkType.Armor], 10f), Drop(p.perks[EPerkType.SpeedUp], 10f),
			} },
		};

		static EntitySpawnDesc Drop(GameEntity entity, float chance) => new EntitySpawnDesc { entity = entity, chance = chance };

		public static GameEntity[] PermanentPerks(Pickups p) => System.Array.ConvertAll(permanent, type => (GameEntity)p.perks[type]);

		/// <summary>The marker the air strike leaves at its spot, with the seconds left on its label.</summary>
		public static GameObject AirStrikeTimerPointer()
		{
			var pointer = Node("AirStrikeTimerPointer");
			Sprite("Pointer", pointer.transform, "pointer");
			Label("Timer", pointer.transform, "", 0f, 1f);
			return pointer;
		}

		/// <summary>A spot in a zone that places one weapon or perk when the zone loads.</summary>
		public static BaseSpawnerMapObject MapSpawner(Transform zone, Pickups p, float x, float z)
		{
			var weapons = new List<SpawnerMapObjectDesc>();
			foreach (var weapon in p.weapons.Values) weapons.Add(new SpawnerMapObjectDesc { entity = weapon, weight = 1 });
			var mapPerks = new List<SpawnerMapObjectDesc>();
			foreach (var type in new[] { EPerkType.FireBullets, EPerkType.SpeedUp, EPerkType.Armor, EPerkType.Health, EPerkType.AirStrike, EPerkType.ShahidBelt })
				mapPerks.Add(new SpawnerMapObjectDesc { entity = p.perks[type], weight = 1 });
			return Node<BaseSpawnerMapObject>("MapSpawner", zone, x, 0f, z).Set("weapons", weapons.ToArray()).Set("perks", mapPerks.ToArray());
		}

		public static BarrierController Church(Transform zone) => Barrier<ChurchBarrierController>("Church", zone, "church_bells");

		public static BarrierController Tower(Transform zone) => Barrier<TowerBarrierController>("Tower", zone, "tower_wind");

		public static BarrierController CarPolice(Transform zone) => Barrier<CarPoliceBarrierController>("CarPolice", zone, "police_radio")
			.Set("localAudioClips", new List<AudioClip> { new AudioClip { name = "police_siren" } });

		/// <summary>A barrier beside the path, 35 ahead of the zone's middle, whose looped sound is heard within 7 of it.</summary>
		static T Barrier<T>(string name, Transform zone, string clip) where T : BarrierController
		{
			var barrier = Node<T>(name, zone, 5f, 0f, 35f);
			var collider = barrier.gameObject.AddComponent<BoxCollider>();
			collider.center = new Vector3(0f, 1.5f, 0f);
			collider.size = new Vector3(3f, 3f, 3f);
			var audio = barrier.gameObject.AddComponent<AudioSource>();
			audio.clip = new AudioClip { name = clip };
			audio.loop = true;
			audio.volume = 0f;
			var hearing = Node<BoxCollider>("Hearing", barrier.transform);
			hearing.isTrigger = true;
			hearing.center = new Vector3(0f, 2f, 0f);
			hearing.size = new Vector3(14f, 4f, 14f);
			return barrier.Set("localAudioSource", audio).Set("localColliderTriggerManager", hearing.gameObject.AddComponent<ColliderTriggerManager>());
		}

		/// <summary>Each zone may be followed by any of the others.</summary>
		public static GameWorldZone[] Link(params GameWorldZone[] zones)
		{
			foreach (var zone in zones)
				zone.Set("addAvailable", System.Array.FindAll(zones, other => other != zone));
			return zones;
		}
	}
}
