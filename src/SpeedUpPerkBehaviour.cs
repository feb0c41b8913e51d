/*
 * Adds an integer speed bonus, with the value truncated, to the player's data. When the duration
 * is positive, it starts the perk timer, and on expiry it takes the bonus off again.
 */
using UnityEngine;

public class SpeedUpPerkBehaviour : PerkBehaviour
{
    private CharacterData playerData;
    private StatModificatorSummand perkModificator;

    #region Callbacks

    public override void Activate(PerkPickupableObjectController ctrl)
    {
        base.Activate(ctrl);
        var charCtrl = gameObject.GetComponent<CharacterController>();
        playerData = charCtrl.CharacterData;

        // The modifier is always built as non-continuous, whatever the pickup specifies.
        perkModificator = new StatModificatorSummand(ctrl.IsStackable, ctrl.Duration, (int)ctrl.Value, false);
        playerData.speed.AddModificator(perkModificator);

        // A duration of zero creates no timer, so the bonus then stays until the perk is removed
        // some other way.
        if (perkModificator.Duration > 0)
        {
            perkTimer = new Timer(perkModificator.Duration);
        }
        Debug.Log("SpeedUp perk activate");
    }

    protected override void RemovePerk()
    {
        playerData.speed.RemoveModificator(perkModificator);
        Debug.Log("SpeedUp perk DEactivate");
        base.RemovePerk();
    }
    #endregion
}
