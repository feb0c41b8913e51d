/// <summary>
/// Names of the four sides a spawn zone can be placed on.
/// </summary>
public enum ESpawnZoneType
{
	Top,
	Bottom,
	Left,
	Right
}
