/*
 * Restores health to maximum, tells listeners about the changed player data, and then removes the
 * perk straight away.
 */
using UnityEngine;

public class HealthPerkBehaviour : PerkBehaviour
{

    #region Callbacks

    public override void Activate(PerkPickupableObjectController ctrl)
    {
        base.Activate(ctrl);
        var charCtrl = gameObject.GetComponent<CharacterController>();
        CharacterData data = charCtrl.CharacterData;
        data.Health = data.MaxHealth;
        EventsManager.FireImmediate(EGameEvent.OnPlayerDataChanged, data);
        Debug.Log("Health restored");
        RemovePerk();
    }
    #endregion
}
