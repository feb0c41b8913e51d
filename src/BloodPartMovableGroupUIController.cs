/*
 * Assigns random numbered sprite names to a group of NGUI sprites, trying to avoid repeats, and
 * caches the group's Transform for callers that reposition it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BloodPartMovableGroupUIController : MonoBehaviour
{
    [SerializeField]
    protected List<UISprite> bloodPartUISprites = new List<UISprite>();

    [SerializeField]
    protected int maxBloodPartsCount = 17;

    private string bloodPartSpriteNameTemplate = "{0}";

    private Transform cachedTransform;
    public Transform CachedTransform
    {
        get
        {
            if (!cachedTransform)
            {
                cachedTransform = transform;
            }
            return cachedTransform;
        }
    }

    public void SetupRandomSprites()
    {
        List<int> usingSpritesgIds = new List<int>();

        foreach(UISprite uiSprite in bloodPartUISprites)
        {
            int spriteId = 1;

            // Draws an id from 1 to maxBloodPartsCount (the int upper bound of Range is exclusive,
            // hence the +1); after five draws a repeated id is accepted, so with more sprites than
            // ids duplicates appear.
            int protection = 5;
            do 
            {
                spriteId = Random.Range(1, maxBloodPartsCount + 1);
                protection--;
            } while(usingSpritesgIds.Contains(spriteId) && protection > 0);

            usingSpritesgIds.Add(spriteId);

            uiSprite.spriteName = string.Format(bloodPartSpriteNameTemplate, spriteId);
        }
    }
}
