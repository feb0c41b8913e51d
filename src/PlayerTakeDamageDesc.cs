/*
 * Bundles a hit's position, direction and target entity; the constructor sets all three as given.
 */
using UnityEngine;

public class PlayerTakeDamageDesc
{
	public Vector3 position = Vector3.zero;
	public Vector3 direction = Vector3.zero;
	public GameEntity target;

	public PlayerTakeDamageDesc(Vector3 position, Vector3 direction, GameEntity target)
	{
		this.position = position;
		this.direction = direction;
		this.target = target;
	}
}
