/*
 * Sets the character's armor to a fraction of its maximum health, truncated; for example, a Value
 * of 0.5 with 100 max health gives 50 armor.
 */
using UnityEngine;

public class ArmorPerkBehaviour : PerkBehaviour
{
    #region Callbacks

    public override void Activate(PerkPickupableObjectController ctrl)
    {
        base.Activate(ctrl);
        var charCtrl = gameObject.GetComponent<CharacterController>();
        CharacterData data = charCtrl.CharacterData;
        data.Armor = (int)(data.MaxHealth * ctrl.Value);
        Debug.Log("Armor perk activate");
    }

    #endregion
}
