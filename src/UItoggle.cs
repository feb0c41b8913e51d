/*
 * Shows an on/off state by swapping the sprite of one UISprite.
 */
using UnityEngine;

public class UItoggle : MonoBehaviour 
{
    public UISprite mainSprite;
    public string onSpriteName = string.Empty;
    public string offSpriteName = string.Empty;
    protected bool isOn = false;
    public bool IsOn
    {
        set
        {
            // Every set swaps the sprite name and resizes the sprite to it, even when the value is
            // unchanged; the getter does not read the sprite.
            isOn = value;
            mainSprite.spriteName = isOn ? onSpriteName : offSpriteName;
            mainSprite.MakePixelPerfect();
        }
        get
        {
            return isOn;
        }
    }
}
