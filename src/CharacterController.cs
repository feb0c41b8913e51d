/*
 * Game entity exposing its character data; the weapon anchor is null here unless a subclass
 * overrides it.
 */
using UnityEngine;

public class CharacterController : GameEntity
{
    protected CharacterData characterData;
    public CharacterData CharacterData
    {
        get
        {
            return characterData;
        }
    }

    public virtual Transform WeaponAnchorTransform
    {
        get
        {
            return null;
        }
    }
}
