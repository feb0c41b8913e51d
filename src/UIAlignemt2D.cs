/*
 * Each frame, updates the UIAnchor and UIWidgetResize components beneath it that are not run-once.
 * It then shifts itself so that the combined bounds of its active widgets are centred on its
 * parent's origin. In play mode with runOnlyOnce set, it disables itself after the first pass; in
 * the editor it keeps running.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAlignemt2D : CachedMonoBehaviour
{
    public bool runOnlyOnce = true;

    public void Update()
    {
        foreach (UIAnchor anchor in GetComponentsInChildren<UIAnchor>(true))
        {
            if (!anchor.runOnlyOnce)
            {
                anchor.Update();
            }
        }

        foreach (UIWidgetResize resizer in GetComponentsInChildren<UIWidgetResize>(true))
        {
            if (!resizer.runOnlyOnce)
            {
                resizer.Update();
            }
        }

        if (CachedTransform.parent != null)
        {
            // Resets the position before measuring, so bounds taken in parent space leave out the
            // previous centring shift.
            CachedTransform.localPosition = Vector3.zero;

            var subviews = GetComponentsInChildren<UIWidget>(false);

            var overallBounds = new Bounds();

            foreach (var subview in subviews)
            {
                var newBounds = subview.CalculateBounds(CachedTransform.parent);

                Vector2 min = overallBounds.min;
                Vector2 max = overallBounds.max;

                // A zero-size box means nothing has been collected yet, so the first widget's
                // extents replace the default box at the origin instead of being merged with it.
                // Widgets spanning x -50..150 and y 0..40 give a centre of (50, 20).
                if(overallBounds.size.x == 0 || newBounds.min.x < min.x)
                {
                    min.x = newBounds.min.x;
                }

                if (overallBounds.size.y == 0 || newBounds.min.y < min.y)
                {
                    min.y = newBounds.min.y;
                }

                if (overallBounds.size.x == 0 || newBounds.max.x > max.x)
                {
                    max.x = newBounds.max.x;
                }

                if (overallBounds.size.y == 0 || newBounds.max.y > max.y)
                {
                    max.y = newBounds.max.y;
                }

                overallBounds.min = min;
                overallBounds.max = max;
            }

            // Moving by the negated centre, for example (-50, -20), centres the content;
            // converting from Vector2 sets z to 0.
            CachedTransform.localPosition = new Vector2(-overallBounds.center.x, -overallBounds.center.y);
        }

        if (runOnlyOnce && Application.isPlaying)
        {
            enabled = false;
        }
    }
}
