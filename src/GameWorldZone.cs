/*
 * Describes one track segment bounded along z by its start and end anchors, together with its
 * spawn point and the prefabs allowed to follow it. All edge tests compare only z coordinates.
 */
using UnityEngine;

public class GameWorldZone : GameEntity
{
	[SerializeField] protected GameWorldZone[] addAvailable;
	[SerializeField] protected GameEntity playerSpawn;
	[SerializeField] protected float distanceWhenNeedLoadNewGameZone;
	[SerializeField] protected Transform endGameZoneTransfrom;
	[SerializeField] protected Transform startGameZoneTransform;
	
	
	public GameWorldZone GetRandomNextAvailableZone()
	{
		return addAvailable[Random.Range(0, addAvailable.Length)];
	}
	
	public Vector3   PlayerSpawnPosition	{	get { return playerSpawn.Transfrom.position; }	}
	public GameEntity PlayerSpawnEntity		{	get { return playerSpawn; }	}
	
	public Vector3 GetEndGameZonePosition()
	{
		return endGameZoneTransfrom.position;
	}
	
	public Vector3 GetStartGameZonePosition()
	{
		return startGameZoneTransform.position;
	}
	
	public bool IsObjectNearEndGameZone(Vector3 position)
	{
		float distance = endGameZoneTransfrom.position.z - position.z;
		// Example: with the end at z 100, a threshold of 20 and the player at z 85, the distance
		// is 15, so loading triggers. A player already past the end also counts.
		return distance < distanceWhenNeedLoadNewGameZone;
	}

	public bool IsObjectNearStartGameZone(Vector3 position)
	{
		float distance = position.z - startGameZoneTransform.position.z;
		return distance < distanceWhenNeedLoadNewGameZone;
	}
	
	public bool IsIn(Vector3 position)
	{
		float leftZEdge = startGameZoneTransform.position.z - position.z;
		float rightZEdge = endGameZoneTransfrom.position.z - position.z;
		
		// Inclusive at both anchors: with start 0 and end 100, positions from z 0 through z 100
		// count as inside.
		return rightZEdge >= 0 && leftZEdge <= 0;
	}
	
	public void UpdateStartPosition(Vector3 startPosition)
	{
		// Keeps the root-to-anchor offset, so the anchor lands on the target: with the root at 0,
		// the anchor at -50 and a target of 100, the root moves to 150.
		Vector3 dif = Transfrom.position - GetStartGameZonePosition();
		Transfrom.position = startPosition + dif;
	}
	
	public void UpdateEndPosition(Vector3 endPosition)
	{
		Vector3 dif = Transfrom.position - GetEndGameZonePosition();
		Transfrom.position = endPosition + dif;
	}
}
