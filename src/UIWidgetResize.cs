/*
 * Sizes a widget to fit the bounds of a content transform, in the editor as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIWidgetResize : MonoBehaviour 
{
    public UIWidget target;
    public Transform content;

    public bool runOnlyOnce = true;

	// Update
	public void Update()
	{
        if ((target != null) && (content != null))
        {
            // Anchors and alignments that keep updating are run now, inactive ones included, so
            // the content is in place before it is measured.
            UIAnchor[] anchors = content.GetComponentsInChildren<UIAnchor>(true);
            foreach(UIAnchor anchor in anchors)
            {
                if (!anchor.runOnlyOnce)
                {
                    anchor.Update();
                }
            }
            UIAlignemt2D[] alignment2Ds = content.GetComponentsInChildren<UIAlignemt2D>(true);
            foreach (UIAlignemt2D alignment2D in alignment2Ds)
            {
                if (!alignment2D.runOnlyOnce)
                {
                    alignment2D.Update();
                }
            }

            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(content, false);
            // Sizes round up, so bounds of 10.2 by 4 make the widget 11 by 4.
            target.width = Mathf.CeilToInt(bounds.size.x);
            target.height = Mathf.CeilToInt(bounds.size.y);
            
            // In the editor it keeps resizing on every update; in play it stops after the first
            // fit when runOnlyOnce is set.
            if (runOnlyOnce && Application.isPlaying)
            {
                enabled = false;
            }
        }
	}
}
