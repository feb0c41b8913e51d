/*
 * Raises maximum health by the pickup value, truncated toward zero, and refills health to the new
 * maximum. It then notifies listeners and removes itself at once.
 */
using UnityEngine;

public class HealthMaxPerkBehaviour : PerkBehaviour
{

    #region Callbacks

    public override void Activate(PerkPickupableObjectController ctrl)
    {
        base.Activate(ctrl);
        var charCtrl = gameObject.GetComponent<CharacterController>();
        CharacterData data = charCtrl.CharacterData;
        data.MaxHealth += (int)(ctrl.Value);
        data.Health = data.MaxHealth;
        EventsManager.FireImmediate(EGameEvent.OnPlayerDataChanged, data);
        Debug.Log("Health max increase");
        RemovePerk();
    }

    #endregion
}
