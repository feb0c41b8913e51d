using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of game entities. Pop hands out a pushed entity made from the same prototype, or a new
/// instance when there is none; Push deactivates an entity that Pop gave out and keeps it.
/// </summary>
public class GameEntityStack
{
	private Dictionary<GameEntity, Stack<GameEntity>> pooled = new Dictionary<GameEntity, Stack<GameEntity>>();
	private Dictionary<GameEntity, GameEntity> prototypes = new Dictionary<GameEntity, GameEntity>();

	public GameEntity Pop(GameEntity prototype, Vector3 position, Vector3 eulerAngles)
	{
		Quaternion rotation = Quaternion.Euler(eulerAngles);
		Stack<GameEntity> stack;
		if (pooled.TryGetValue(prototype, out stack))
		{
			while (stack.Count > 0)
			{
				GameEntity entity = stack.Pop();
				// Entities destroyed while pooled (e.g. by a scene load) are dropped.
				if (entity != null)
				{
					Transform entityTransform = entity.Transfrom;
					entityTransform.position = position;
					entityTransform.rotation = rotation;
					entity.gameObject.SetActive(true);
					return entity;
				}
				prototypes.Remove(entity);
			}
		}

		GameEntity result = Object.Instantiate(prototype, position, rotation);
		prototypes[result] = prototype;
		return result;
	}

	public void Push(GameEntity entity)
	{
		GameEntity prototype = prototypes[entity];
		entity.gameObject.SetActive(false);
		Stack<GameEntity> stack;
		if (!pooled.TryGetValue(prototype, out stack))
		{
			stack = new Stack<GameEntity>();
			pooled[prototype] = stack;
		}
		stack.Push(entity);
	}
}
