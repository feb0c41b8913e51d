/// <summary>
/// Names of the game events that EventsManager fires and that listeners subscribe to.
/// </summary>
public enum EGameEvent
{
	OnGameStateChanged,
	OnGameSettingsChanged,
	OnSoundToggle,
	OnPlayerDataChanged,
	OnPlayerSpawn,
	OnPlayerTakeDamage,
	OnPlayerWeaponChanged,
	OnGameEntitySpawn,
	OnEnemyStateChanged,
	OnEnemyDead,
	OnRemoveEnemy,
	OnBulletDamageInfliction,
	OnDestroyPickupableObject
}
