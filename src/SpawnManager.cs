/*
 * Provides spawn checkers, a weighted random pickup spawner for map points, and an enemy spawner.
 * On Start, BaseSpawnerMapObject rolls its chance, picks the weapons or perks list by the ratio of
 * their weights, then picks one entry by cumulative weight and spawns it as a child with a fixed
 * lifetime. EnemiesSpawnerController stores zombie data, passes the rest to
 * SpawnerController.Setup, and spawns each batch from its stack, capped by the remaining spawn
 * budget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public	class	ZombieSpawnChecker : ISpawnableChecker {
	public	bool	CanSpawn()
	{
		return	BaseGameLogic.CanSpawnCharacter;
	}
}
public	class	BulletsSpawnChecker : ISpawnableChecker {
	public	bool	CanSpawn()
	{
		return	true;
	}
}
public	class	CartridgesSpawnChecker : ISpawnableChecker {
	public	bool	CanSpawn()
	{
		return	true;
	}
}
[System.Serializable]
public class SpawnerMapObjectDesc {
	public GameEntity entity = null;
	public int weight = 0;
}

public class BaseSpawnerMapObject : MonoBehaviour {
	[SerializeField]
	private SpawnerMapObjectDesc[] weapons = null;
	[SerializeField]
	private SpawnerMapObjectDesc[] perks = null;
	[SerializeField]
	private float chance	=	100f;
	[SerializeField]
	private int weaponsWeight	=	1;
	[SerializeField]
	private int perksWeight	=	1;
	private void Start() {
		float borderProportion = CalcBorderProportion (weapons, perks);
		if (Random.Range (0, GameConstants.maxPercentForRandomRande) < chance) {
			SpawnerMapObjectDesc[] objectsFromRandomStack = null;
			// A roll below the border takes weapons: with weaponsWeight 1 and perksWeight 3 the
			// border is 0.25, so about a quarter of rolls pick weapons.
			if (Random.Range (0f, 1f) >= borderProportion) {
				objectsFromRandomStack = perks;
			} else {
				objectsFromRandomStack = weapons;
			}
			int weightsSumma = CalcWeightsSumma (objectsFromRandomStack);
			float randomValue = Random.Range (0f, 1f);
			float accumulatedProportion = 0;
			GameEntity resultEntity = null;
			// Cumulative pick: weights 2, 3, 5 sum to 10 and give bounds 0.2, 0.5, 1.0, so a roll
			// of 0.4 stops at the second entry; if rounding leaves the total below the roll, the
			// last entry is kept.
			foreach (SpawnerMapObjectDesc desc in objectsFromRandomStack) {
				resultEntity = desc.entity;
				accumulatedProportion += (float)desc.weight / (float)weightsSumma;
				if (accumulatedProportion >= randomValue) {
					break;
				}
			}
			Spawn (resultEntity);
		}
	}
	/// <summary>
	/// An empty or null list sets its weight field to 0 and moves the border to 0 (perks) or 1
	/// (weapons); the ratio is used only when both weights stay non-zero.
	/// </summary>
	private float CalcBorderProportion(SpawnerMapObjectDesc[] weapons, SpawnerMapObjectDesc[] perks) {
		float borderProportion = 0.5f;
		if (weapons == null || weapons.Length == 0) {
			weaponsWeight = 0;
			borderProportion = 0;
		}
		if (perks == null || perks.Length == 0) {
			perksWeight = 0;
			borderProportion = 1;
		}
		if (weaponsWeight != 0 && perksWeight != 0) {
			borderProportion = (float)weaponsWeight / (float)(weaponsWeight + perksWeight);
		}
		return borderProportion;
	}
	private int CalcWeightsSumma(SpawnerMapObjectDesc[] objects) {
		int summ = 0;
		foreach (SpawnerMapObjectDesc item in objects) {
			summ += item.weight;
		}
		return summ;
	}
	private void Spawn(GameEntity entity) {
		// Spawned at the spawner's position with no rotation and parented to it.
		GameObject entityObj = Instantiate (entity.gameObject, gameObject.transform.position, Quaternion.Euler (new Vector3 ()));
		entityObj.transform.parent = gameObject.transform;
		BasePickupableObjectController controller = entityObj.GetComponent<BasePickupableObjectController> ();
		controller.TimeLiveObject	=	GameConstants.maxLiveTimeForSpawnableObjectsFromMapSpawn;
	}
}
public	class	EnemiesSpawnerController	:	SpawnerController
{
	private	ZombieCharacterData zombieCharacterData	=	null;
	public	void	Setup(ZombieCharacterData zombieCharacterData, GameEntityStack stack, ISpawnableChecker checker, Transform parentTransformForSpawned, Vector3 leftBottomPointSpawn_, SpawnAreaDesc spawnAreaDesc_ = null)
	{
		this.zombieCharacterData	=	zombieCharacterData;
		this.Setup (stack, checker, parentTransformForSpawned, leftBottomPointSpawn_, spawnAreaDesc_);
	}
	protected	override	IEnumerator	Spawn()
	{
		if (prototypeCtrl) {
			// The int overload of Random.Range excludes its upper bound, hence the +1: min 2 and
			// max 4 roll 2 to 4; a roll of 4 with 3 left is cut to 3 and the budget drops to 0.
			int		countForSpawn	=	UnityEngine.Random.Range (spawnDesc.minCountPerSpawn, spawnDesc.maxCountPerSpawn + 1);
			if (countForSpawn > spawnDesc.maxSpawnCount) {
				countForSpawn	=	spawnDesc.maxSpawnCount;
			}
			spawnDesc.maxSpawnCount	-=	countForSpawn;
			spawnTimer	=	new	Timer (spawnDesc.intervalTime, Timer.ETimerState.Runned);
			int		countPerFrame = 1;
			for (int i = 0; i < countForSpawn; i++) {
				Vector3 spawnPosition	=	CreateSpawnPosition ();
				EnemyCharacterController result	=	(EnemyCharacterController)Stack.Pop (prototypeCtrl, spawnPosition, Vector3.zero);
				if (result) {
					result.poolOnDeath	=	this.Stack;
					result.SpawnPosition	=	spawnPosition;
					result.Transfrom.parent	=	this.ParentTransformForSpawned;
					result.InitFromPrototype (prototypeCtrl);
					result.ZombieData	=	this.zombieCharacterData;
					if (additionalEntity) {
						result.spawnedEntityOnDead	=	this.additionalEntity;
					}
					EventsManager.FireImmediate (EGameEvent.OnGameEntitySpawn, new SpawnEntityEvent (result, this));

					// With countPerFrame 1 this yields after every successfully popped enemy.
					if (i % countPerFrame == 0) {
						yield return null;
					}
				}
			}
		}
	}
}
