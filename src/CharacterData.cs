/*
 * Serializable stats of a character: speed, attack and defence parameters, health with its
 * maximum, armor, a damage slowdown and the current weapon controller. Clone builds a new instance
 * from these values, and subclasses override it to return their own type.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterData
{
    public Parameter speed = new Parameter();
    public Parameter attack = new Parameter();
    public Parameter defence = new Parameter();

    [SerializeField]
    private int _health;

    [SerializeField]
    private int maxHealth = 1;

    [SerializeField]
    private int _armor;

    public int speedDownFromDamage;

    public float speedDownDuration;

    public CharacterData()
    {
        Health = 0;
    }
    public int Health 
    {
        get { return _health; }
        set {  _health = value; }
    }
    public int MaxHealth 
    { 
        get {return maxHealth;}
        set
        {
            maxHealth = value;
        }
    }

    public int Armor 
    { 
        get {return _armor;}
        set
        {
            _armor = value;
        }
    }
    private BaseWeaponController _currWeapon;

    public BaseWeaponController CurrWeaponController 
    {
        get { return _currWeapon; }
        set 
        {
            _currWeapon = value;
        }
    }

    /// <summary>
    /// Copies every value except the current weapon controller, so a clone starts without one; the
    /// Parameter members are assigned as they are, not created anew.
    /// </summary>
    public virtual CharacterData Clone()
    {
        return new CharacterData()
        {
            Health = this.Health,
            attack = this.attack,
            defence = this.defence,
            speed = this.speed,
            MaxHealth = this.MaxHealth,
            Armor = this.Armor,
            speedDownDuration = this.speedDownDuration,
            speedDownFromDamage = this.speedDownFromDamage,
        };
    }
}
