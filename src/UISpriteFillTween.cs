/*
 * Sets the attached UISprite's fillAmount by interpolating linearly between from and to at the
 * tween factor, fetching the sprite once and caching it for later updates.
 */
using UnityEngine;

/// <summary>
/// Tween the sprite's fill amount.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class UISpriteFillTween : UITweener
{
    public float from;
    public float to;
    
    UISprite mFilledSprite;
    
    public UISprite cashedFilledSprite
    {
        get
        {
            if (mFilledSprite==null) mFilledSprite = GetComponent<UISprite>();
            return mFilledSprite;
        }
    }
    
    protected override void OnUpdate (float factor, bool isFinished)
    {
        cashedFilledSprite.fillAmount = (from * (1f - factor) + to * factor);
    }
}
