/*
 * Holds serializable spawn zone settings; CreateCopy makes a new instance with its own SpawnDesc
 * copy while sharing the entity references.
 */
using UnityEngine;

[System.Serializable]
public	class	SpawnZoneDescription
{
	public	int			startSpawnTime		=	0;
	public	SpawnDesc	spawnDesc			=	null;
	public	GameEntity	prototypeCtrl		=	null;
	public	GameEntity	additionalEntity	=	null;

	public	SpawnZoneDescription	CreateCopy()
	{
		return new	SpawnZoneDescription () {
			startSpawnTime	=	startSpawnTime,
			spawnDesc	=	spawnDesc.CreateCopy (),
			prototypeCtrl	=	prototypeCtrl,
			additionalEntity	=	additionalEntity,
		};
	}
}
