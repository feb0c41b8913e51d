/*
 * Bundles the inspector-assigned widget references that display one countable item.
 */
using UnityEngine;

public class UICountableItemCell : MonoBehaviour 
{
    public UILabel countLabel;
    public UITexture iconTexture;
    public UITexture backgroundTexture;
    public UISprite backgroundSprite;
    public UISprite statusIcon;
}
