/// <summary>
/// Shot settings of a firearm: seconds between shots, and how fast and how far its bullets fly.
/// </summary>
[System.Serializable]
public class FirearmsWeaponData
{
	public float coolDown = 1.0f;
	public float bulletSpeed = 1.0f;
	public float bulletRange = 1.0f;
}
