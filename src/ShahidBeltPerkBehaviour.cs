/*
 * Adds a defence bonus to the player for TimeToActivate seconds. When the perk timer runs out, it
 * removes the bonus, plays a blast effect above the character and damages every enemy within the
 * blast radius.
 */
using UnityEngine;

public class ShahidBeltPerkBehaviour : PerkBehaviour
{

    #region Private Variables

    private CharacterData playerData;
    private StatModificatorSummand defenceModificator;
    private PlayerCharacterController playerCharacterController;
    #endregion

    #region Parameters
    protected float damageRadius = 1f;

    protected int damage = 1;

    protected PlayerCharacterController PlayerCharacterController
    {
        get
        {
            playerCharacterController = playerCharacterController ? playerCharacterController : GetComponent<PlayerCharacterController>();
            return playerCharacterController;
        }
    }
    #endregion

    #region Callbacks

    public override void Activate(PerkPickupableObjectController ctrl)
    {
        base.Activate(ctrl);
        ShahidBeldPerkPickupableObjectController ctrlr = (ShahidBeldPerkPickupableObjectController)ctrl;
        damageRadius = ctrlr.DamageRadius;
        damage = ctrlr.Damage;

        // The defence summand is built as non-stackable and non-continuous, with TimeToActivate as
        // its duration.
        defenceModificator = new StatModificatorSummand(false, ctrlr.TimeToActivate, ctrlr.DefenceValue, false);
        var charCtrl = gameObject.GetComponent<CharacterController>();
        playerData = charCtrl.CharacterData;
        playerData.defence.AddModificator(defenceModificator);

        // A non-positive delay creates no timer, so the base update never triggers the blast.
        if (ctrlr.TimeToActivate > 0)
        {
            perkTimer = new Timer(ctrlr.TimeToActivate);
        }

        Debug.Log("shahid belt activate");
    }

    protected override void RemovePerk()
    {
        playerData.defence.RemoveModificator(defenceModificator);

        GameObject shahidDestroy = Instantiate(PlayerCharacterController.PerkTNTParticleSystem.gameObject);
        Transform shahidDestroyParticleSystemTransform = shahidDestroy.transform;
        shahidDestroyParticleSystemTransform.parent = null;
        // The blast uses the character's position at expiry, not the position at pickup.
        shahidDestroyParticleSystemTransform.position = transform.position + Vector3.up * 2f;
        ParticleSystem shahidDestroyParticleSystem = shahidDestroy.GetComponent<ParticleSystem>();
        shahidDestroyParticleSystem.Play();


        // The radius is scaled by the x component of the world scale; for example, a radius of 3
        // at scale 2 searches 6 units.
        Collider[] hittedColliders = Physics.OverlapSphere(transform.position, damageRadius * transform.lossyScale.x);
        foreach (Collider pCollider in hittedColliders)
        {
            GameEntity ge = BaseGameLogic.GetGameEntity(pCollider);
            // Only enemy characters are damaged; the player's own colliders are skipped.
            if (ge != null && ge is EnemyCharacterController)
            {
                ge.TakeDamage(damage);
            }
        }
        Debug.Log("shahid belt DEactivate");
        base.RemovePerk();
    }
    #endregion
}
