/*
 * Multiplies the fire rate of the character's current firearm. On a weapon change, the same
 * modifier is added to the new weapon if it is a firearm. Without a firearm at activation, the
 * component removes itself. No perkTimer is set here.
 */
using UnityEngine;

public class RapidOfFirePerkBehaviour : PerkBehaviour
{
    private StatModificatorMultiplier perkModificator;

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
            perkModificator = new StatModificatorMultiplier(ctrl.IsStackable, ctrl.Duration, ctrl.Value, ctrl.IsContinius);
            weapon.AddRapidityOnFireModificator(perkModificator);
            Debug.Log("rapid of fire activate");
        }
        else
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
        // Only the new weapon is handled here, and a non-firearm new weapon gets no modifier.
        FirearmsWeaponController newWeapon = e.NewWeapon as FirearmsWeaponController;
        if (newWeapon != null)
        {
            newWeapon.AddRapidityOnFireModificator(perkModificator);
        }
        Debug.Log("rapid of fire reactivated");
    }
    #endregion
}
