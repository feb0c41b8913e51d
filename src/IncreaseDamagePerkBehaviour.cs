/*
 * Adds an integer damage summand to the character's current firearm. Whenever the player switches
 * weapons, it moves that same modifier from the old firearm to the new one. Without a firearm, the
 * component removes itself.
 */
using UnityEngine;

public class IncreaseDamagePerkBehaviour : PerkBehaviour
{
    private BaseStatModificator perkModificator;

    #region Callbacks

    public override void Activate(PerkPickupableObjectController ctrl)
    {
        base.Activate(ctrl);
        EventsManager.AddSimpleDelegate(EGameEvent.OnPlayerWeaponChanged, OnPlayerWeaponChanged);
        var charCtrl = gameObject.GetComponent<CharacterController>();
        CharacterData data = charCtrl.CharacterData;
        FirearmsWeaponController weapon = data.CurrWeaponController as FirearmsWeaponController;

        if (weapon != null)
        {
            // Value is truncated to an integer, so 2.7 adds 2. No perkTimer is created here, so
            // the base timer never ends this perk.
            perkModificator = new StatModificatorSummand(ctrl.IsStackable, ctrl.Duration, (int)ctrl.Value, ctrl.IsContinius);
            weapon.AddAttackModificator(perkModificator);
            Debug.Log("inc damage activate");
        }else
        {
            Destroy(this);
        }
    }
    protected override void RemoveAllEventsListners()
    {
        base.RemoveAllEventsListners();
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnPlayerWeaponChanged, OnPlayerWeaponChanged);
    }

    private void OnPlayerWeaponChanged(object eventDesc)
    {
        WeaponChangedEvent e = (WeaponChangedEvent)eventDesc;
        FirearmsWeaponController weapon= e.OldWeapon as FirearmsWeaponController;
        // Either weapon may be something other than a firearm; only firearms gain or lose the
        // modifier.
        if (weapon != null)
        {
            weapon.RemoveAttackModificator(perkModificator);
        }

        FirearmsWeaponController newWeapon = e.NewWeapon as FirearmsWeaponController;
        if (newWeapon != null)
        {
            newWeapon.AddAttackModificator(perkModificator);
        }
        Debug.Log("inc damage reactivated");
    }

    #endregion
}
