using UnityEngine;

/// <summary>
/// A bullet: flies straight on, and the first enemy or barrier it reaches takes its damage. It
/// goes back to its pool on a hit or once it has flown its range.
/// </summary>
public class BulletController : GameEntity
{
	[SerializeField] protected float radius = 0.1f;
	[SerializeField] protected GameObject fireModeGameObject;

	private Vector3 direction = Vector3.forward;
	private int damage;
	private float speed;
	private float range;
	private float flownDistance;

	public void Setup(Vector3 direction, int damage, float speed, float range, bool isFireMode) {
		this.direction = direction.normalized;
		this.damage = damage;
		this.speed = speed;
		this.range = range;
		flownDistance = 0;
		Transfrom.forward = this.direction;

		if(fireModeGameObject) NGUITools.SetActive(fireModeGameObject, isFireMode);
	}

	protected override void DoUpdate() {
		base.DoUpdate();

		float step = speed * Time.deltaTime;
		Transfrom.position += direction * step;
		flownDistance += step;

		Collider[] hittedColliders = Physics.OverlapSphere(Transfrom.position, radius);
		for(int i = 0; i < hittedColliders.Length; ++i) {
			GameEntity target = BaseGameLogic.GetGameEntity(hittedColliders[i]);
			if(target is EnemyCharacterController || target is BarrierController) {
				target.TakeDamage(damage);
				EventsManager.Fire(EGameEvent.OnBulletDamageInfliction, new BulletDamageDesc(Transfrom.position, direction, target));
				RemoveFromGame();
				return;
			}
		}

		if(flownDistance >= range) {
			RemoveFromGame();
		}
	}
}
