/*
 * Makes an enemy that explodes: its strike kills it with an explosion sound, and dying in reach of
 * the target counts as a strike.
 */
using UnityEngine;

public class BomberAI : BaseEnemyAI 
{
    [SerializeField]
    protected AudioClip explosionAudioClip;

    [SerializeField]
    protected float explosionRadius = 1.0f;

	/// <summary>
	/// In reach, death goes through Attack so onAttackFinished fires; out of reach the bomber dies
	/// with only the sound.
	/// </summary>
	public override void OnKilled ()
    {
        Debug.Log("Zombie explosion!");
        if (CanAttack)
        {
            Debug.Log("bomber damage!");
            Attack();
        }
        else
        {
			if (explosionAudioClip)
			{
				AudioManager.PlaySfxClip(explosionAudioClip, true, 128);
			}
            EnemyState = EEnemyState.die;
        }
    }
    protected override void Attack()
    {
        EnemyState = EEnemyState.die;
		if (explosionAudioClip)
		{
			AudioManager.PlaySfxClip(explosionAudioClip, true, 128);
		}
        base.Attack();
    }
}
