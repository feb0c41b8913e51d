/// <summary>
/// Asked by a spawner before each countdown step; false holds the spawner back.
/// </summary>
public interface ISpawnableChecker
{
	bool CanSpawn();
}
