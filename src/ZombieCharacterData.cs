/*
 * Zombie stats that add a score, attack range and timing, and an entity to spawn on death, all
 * exposed through read-only getters; Clone keeps the zombie type.
 */
using System;
using UnityEngine;

[Serializable]
public class ZombieCharacterData : CharacterData
{
    [SerializeField]
    private int _score;

    public GameEntity spawnedZombieOnDead;
    public SpawnDesc spawnDesc;

    [SerializeField]
    private float firstAttackDelay;

    [SerializeField]
    private float _attackDistance = 1f;

    [SerializeField]
    private float damagePeriod = 1f;
    [SerializeField]
    private float attackTime = 0.2f;

    public int Score { get { return _score; } }
    public float AttackDistance {get { return _attackDistance; } }
    public float DamagePeriod { get { return damagePeriod; } }
    public float AttackTime { get { return attackTime; } }
    public float FirstAttackDelay { get {return firstAttackDelay; } }

    /// <summary>
    /// Copies the base values and every zombie field; spawnDesc is duplicated through CreateCopy,
    /// so it must be set, while spawnedZombieOnDead is assigned as it is and the weapon controller
    /// is left unset.
    /// </summary>
    public override CharacterData Clone()
    {
        return new ZombieCharacterData()
        {
            Health = this.Health,
            attack = this.attack,
            defence = this.defence,
            speed = this.speed,
            MaxHealth = this.MaxHealth,
            Armor = this.Armor,
            speedDownDuration = this.speedDownDuration,
            speedDownFromDamage = this.speedDownFromDamage,

            _score = this._score,
            _attackDistance = this._attackDistance,
            spawnedZombieOnDead = this.spawnedZombieOnDead,
            spawnDesc = this.spawnDesc.CreateCopy(),
            damagePeriod = this.damagePeriod,
            attackTime = this.attackTime,
            firstAttackDelay = this.firstAttackDelay
        };
    }
}
