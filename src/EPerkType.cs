/// <summary>
/// Perk kinds; the FireBullets perk sets a weapon's fire mode.
/// </summary>
public enum EPerkType
{
	FireBullets,
	SpeedUp,
	Armor,
	Health,
	AirStrike,
	ShahidBelt,
	MaxHealth,
	RapidOfFire,
	IncreaseDamage
}
