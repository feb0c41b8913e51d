/*
 * Serializable spawn settings: an interval, a per-spawn count range and a spawn cap, plus a Timer.
 */
using UnityEngine.Serialization;

[System.Serializable]
public class SpawnDesc
{
    public float intervalTime;
    public int minCountPerSpawn;
    public int maxCountPerSpawn;
    public int maxSpawnCount;

    public Timer timer;


    public static SpawnDesc CreateDefaultSpawn()
    {
        // The default spawns one at a time, once, with an interval of 1.
        return new SpawnDesc
        {
            intervalTime = 1, minCountPerSpawn = 1, maxSpawnCount = 1,
            maxCountPerSpawn = 1
        };
    }

    public SpawnDesc CreateCopy()
    {
        // Copies every field; timer is assigned as is.
        return new SpawnDesc()
        {
            intervalTime = this.intervalTime,
            minCountPerSpawn = this.minCountPerSpawn,
            maxSpawnCount = this.maxSpawnCount,
            maxCountPerSpawn = this.maxCountPerSpawn,
            timer = this.timer
        };
    }
}
