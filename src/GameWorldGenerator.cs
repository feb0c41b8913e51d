/*
 * Streams randomly chosen zone prefabs along the z axis around the player, using three slots:
 * prev, curr and next. DoAwake places a first zone. Once OnPlayerSpawn supplies the player, each
 * DoUpdate loads a neighbour into an empty slot when the player nears an edge of curr. When the
 * player leaves curr, it shifts the slots forward or back and destroys the zone that drops off.
 * New zones are cloned under mapObjectTransform and moved so that their anchors meet the
 * neighbouring zone's anchors.
 */
using UnityEngine;

public class GameWorldGenerator : GameEntity
{
	[SerializeField] protected Transform mapObjectTransform;
	[SerializeField] protected GameWorldZone[] allGameWorldZones;
	[SerializeField] protected GameWorldZone nextGameZone;
	[SerializeField] protected GameWorldZone currGameZone;
	[SerializeField] protected GameWorldZone prevGameZone;
	
	private GameEntity playerEntity;
	
	
	public Vector3	GetPlayerSpawnPosition()		{ return currGameZone.PlayerSpawnPosition; }
	public GameEntity	GetPlayerSpawnEntity()	{ return currGameZone.PlayerSpawnEntity; }
	
	
	protected override void DoAwake()
	{
		base.DoAwake();
		
		GameWorldZone randomGameWorldZone = allGameWorldZones[Random.Range(0, allGameWorldZones.Length)];
		// The clone's start anchor is moved onto the prefab's player spawn position.
		currGameZone = LoadNextGameZone(randomGameWorldZone, randomGameWorldZone.PlayerSpawnPosition);
	}
	
	protected override void DoUpdate()
	{
		base.DoUpdate();
		
		// Nothing streams until OnPlayerSpawn has supplied the player.
		if (playerEntity == null) return;
		
		Vector3 playerPos = playerEntity.GetPosition();
		
		// check load new game zone
		if (nextGameZone == null && currGameZone.IsObjectNearEndGameZone(playerPos))
		{
			// The else-if lets at most one neighbour load per frame. The new zone's start is
			// placed on curr's end, so the track stays continuous.
			nextGameZone = LoadNextGameZone(GetRandomGameZone(), currGameZone.GetEndGameZonePosition());
		}
		else if (prevGameZone == null && currGameZone.IsObjectNearStartGameZone(playerPos))
		{
			prevGameZone = LoadPrevGameZone(GetRandomGameZone(), currGameZone.GetStartGameZonePosition());
		}
		
		// if current game zone does not belongs to player position, altert it
		if (!currGameZone.IsIn(playerPos))
		{
			// Moving forward destroys the oldest zone and shifts the slots back. That leaves next
			// empty, so it reloads when the player nears the new end.
			if (nextGameZone != null && nextGameZone.IsIn(playerPos))
			{
				if (prevGameZone != null)
				{
					Destroy(prevGameZone.gameObject);
				}
								
				prevGameZone = currGameZone;
				currGameZone = nextGameZone;
				nextGameZone = null;
			}
			else
			{
				// Any other exit is treated as a step back into prev: the zone ahead is destroyed
				// and the slots shift forward, leaving prev empty.
				if (nextGameZone != null)
				{
					Destroy(nextGameZone.gameObject);
				}
				
				nextGameZone = currGameZone;
				currGameZone = prevGameZone;
				prevGameZone = null;
			}
		}
	}
	
	private GameWorldZone GetRandomGameZone()
	{
		return currGameZone.GetRandomNextAvailableZone();
	}
	
	protected override void SetupAllEventsListeners()
	{
		base.SetupAllEventsListeners();
		
		EventsManager.AddSimpleDelegate(EGameEvent.OnPlayerSpawn, this.OnPlayerSpawn);
	}
	
	protected override void RemoveAllEventsListeners()
	{
		base.RemoveAllEventsListeners();
		
		EventsManager.RemoveSimpleDelegate(EGameEvent.OnPlayerSpawn, this.OnPlayerSpawn);
	}
		
	private void OnPlayerSpawn(object eventDesc)
	{
		playerEntity = (GameEntity) eventDesc;
	}
	
	private GameWorldZone LoadPrevGameZone(GameWorldZone gameZone, Vector3 endGameZonePosition)
	{
		GameWorldZone loadedGameZone = LoadZone(gameZone);
		loadedGameZone.UpdateEndPosition(endGameZonePosition);
		
		return loadedGameZone;
	}
	
	private GameWorldZone LoadNextGameZone(GameWorldZone gameZone, Vector3 startGameZonePosition)
	{
		GameWorldZone loadedGameZone = LoadZone(gameZone);
		loadedGameZone.UpdateStartPosition(startGameZonePosition);
		
		return loadedGameZone;
	}
	
	private GameWorldZone LoadZone(GameWorldZone gameZone)
	{
		// Clones the prefab's whole GameObject; the returned zone is the clone's component, not
		// the prefab.
		GameObject gameZoneGameObject = Object.Instantiate<GameObject>(gameZone.gameObject);
		GameWorldZone loadedGameZone = gameZoneGameObject.GetComponent<GameWorldZone>();
		loadedGameZone.transform.parent = mapObjectTransform;
		
		return loadedGameZone;
	}
}
