/// <summary>
/// Each name is also a prefab path "Prefabs/Weapons/{name}" and an animator trigger "Has{name}".
/// </summary>
public enum EWeaponType
{
	None,
	Pistol,
	Rifle
}
