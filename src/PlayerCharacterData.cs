/*
 * Player stats that add a score starting at -1, with a Clone that keeps the player type.
 */
using System;

[Serializable]
public class PlayerCharacterData : CharacterData
{
    public int score = -1;

    /// <summary>
    /// Copies the score along with the base values; the weapon controller is not carried over.
    /// </summary>
    public override CharacterData Clone()
    {
        return new PlayerCharacterData()
        {
            score = this.score,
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
