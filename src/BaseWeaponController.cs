using UnityEngine;

/// <summary>
/// A weapon held under a character's weapon anchor. Its attack is a Parameter, so perks can add
/// and take back modificators; the fire mode is the fire-bullets perk's.
/// </summary>
public class BaseWeaponController : GameEntity
{
	[SerializeField] protected EWeaponType eWeaponType;
	[SerializeField] protected float playerSpeedPenalty;
	[SerializeField] protected Parameter attack = new Parameter();

	protected bool isFireMode;

	public EWeaponType EWeaponType { get { return eWeaponType; } }
	public float PlayerSpeedPenalty { get { return playerSpeedPenalty; } }

	private CharacterController parentController;
	/// <summary>
	/// Until it is set, the character that holds the weapon in its hierarchy.
	/// </summary>
	public CharacterController ParentController {
		get {
			if(!parentController) parentController = GetComponentInParent<CharacterController>();
			return parentController;
		}
		set { parentController = value; }
	}

	public void AddAttackModificator(BaseStatModificator modificator) {
		attack.AddModificator(modificator);
	}

	public void RemoveAttackModificator(BaseStatModificator modificator) {
		attack.RemoveModificator(modificator);
	}

	public void SwitchFireMode(bool isFireMode) {
		this.isFireMode = isFireMode;
	}
}
