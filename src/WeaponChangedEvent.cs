/// <summary>
/// Payload of OnPlayerWeaponChanged: the replaced weapon and its replacement, set once in the
/// constructor.
/// </summary>
public class WeaponChangedEvent
{
	public WeaponChangedEvent(BaseWeaponController oldWeapon, BaseWeaponController newWeapon)
	{
		OldWeapon = oldWeapon;
		NewWeapon = newWeapon;
	}
	
	public BaseWeaponController OldWeapon { get; private set; }
	public BaseWeaponController NewWeapon { get; private set; }
}
