/*
 * Adds a multiplying attack modifier to the character's current weapon and switches that weapon
 * into fire mode. Any change of weapon undoes both and ends the perk. With no current weapon, the
 * component removes itself.
 */
using UnityEngine;

public class FireBulletsPerkBehaviour : PerkBehaviour
{
    private BaseStatModificator perkModificator;
    private BaseWeaponController perkWeapon;

    #region Callbacks
    public override void Activate(PerkPickupableObjectController ctrl)
    {
        base.Activate(ctrl);
        EventsManager.AddSimpleDelegate(EGameEvent.OnPlayerWeaponChanged, OnPlayerWeaponChanged);
        var charCtrl = gameObject.GetComponent<CharacterController>();
        CharacterData data = charCtrl.CharacterData;
       
        perkWeapon = data.CurrWeaponController;
        if (perkWeapon != null)
        {
            perkModificator = new StatModificatorMultiplier(ctrl.IsStackable, ctrl.Duration, ctrl.Value, ctrl.IsContinius);
            perkWeapon.AddAttackModificator(perkModificator);
            perkWeapon.SwitchFireMode(true);
            // A duration of zero creates no timer, so the perk then lasts until the weapon
            // changes.
            if (perkModificator.Duration > 0)
            {
                perkTimer = new Timer(perkModificator.Duration);
            }
            Debug.Log("fire bullets activate");
        }else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Also drops the weapon-change subscription made in Activate.
    /// </summary>
    protected override void RemoveAllEventsListners()
    {
        base.RemoveAllEventsListners();
        EventsManager.RemoveSimpleDelegate(EGameEvent.OnPlayerWeaponChanged, OnPlayerWeaponChanged);
    }

    private void OnPlayerWeaponChanged(object eventDesc)
    {
        WeaponChangedEvent e = (WeaponChangedEvent)eventDesc;
        // Points perkWeapon at the weapon being left, so RemovePerk takes the fire mode and
        // modifier off the weapon that carried them.
        perkWeapon= e.OldWeapon;
        RemovePerk();
    }

    protected override void RemovePerk()
    {
        perkWeapon.SwitchFireMode(false);
        perkWeapon.RemoveAttackModificator(perkModificator);
        Debug.Log("fire bullets DEactivate");
        base.RemovePerk();
    }
    #endregion
}
