/*
 * Flips between two pieces of content like a spinning coin by scaling their X. Over the first half
 * of the tween, the front shrinks from its captured width to zero; the front is then hidden and
 * the back grows from zero to its captured width over the second half. The starting widths are
 * captured on the first update and cleared when the tween finishes, so each play measures again;
 * -1 marks an uncaptured value. Whichever side is shown, the other side copies its local position.
 */
using System;
using UnityEngine;

public class UICoinRotationTween : UITweener
{
    public Transform forwardContent;

    public Transform backContent;

    /// <summary>
    /// Becomes false once the front has collapsed and stays false until the tween finishes.
    /// </summary>
    bool _isShownForwardContent = true;

    #region Object local params
    #region Cached params
    /// <summary>
    /// A value of -1 means not yet captured; the captured value is the width each side returns to.
    /// </summary>
    float defaultForwardContentTransScaleX = -1f;

    float mForwardContentTransScaleX = -1f;

    float defaultBackContentTransScaleX = -1f;

    float mBackContentTransScaleX = -1f;
    #endregion

    #region Properties
    /// <summary>
    /// The getter caches the current X scale on first read; the setter stores the value and writes
    /// it to the transform.
    /// </summary>
    private float cachedForwardContentTransformScaleX
    {
        get
        {
            mForwardContentTransScaleX = (mForwardContentTransScaleX == -1f) ? forwardContent.localScale.x : mForwardContentTransScaleX;

            return mForwardContentTransScaleX;
        }
        set
        {
            mForwardContentTransScaleX = value;

            forwardContent.localScale = new Vector3(value, forwardContent.localScale.y, forwardContent.localScale.z);
        }
    }

    private float cachedBackContentTransformScaleX
    {
        get
        {
            mBackContentTransScaleX = (mBackContentTransScaleX == -1f) ? backContent.localScale.x : mBackContentTransScaleX;

            return mBackContentTransScaleX;
        }
        set
        {
            mBackContentTransScaleX = value;

            backContent.localScale = new Vector3(value, backContent.localScale.y, backContent.localScale.z);
        }
    }
    #endregion
    #endregion

    protected override void OnUpdate(float factor, bool isFinished)
    {
        defaultForwardContentTransScaleX = (defaultForwardContentTransScaleX == -1f) ? forwardContent.localScale.x : defaultForwardContentTransScaleX;

        defaultBackContentTransScaleX = (defaultBackContentTransScaleX == -1f) ? backContent.localScale.x : defaultBackContentTransScaleX;

        // animate forward content
        if (cachedForwardContentTransformScaleX > 0f && _isShownForwardContent)
        {
            if (!NGUITools.GetActive(forwardContent.gameObject))
                NGUITools.SetActive(forwardContent.gameObject, true);

            cachedForwardContentTransformScaleX = (1f - factor * 2f) * defaultForwardContentTransScaleX;

            backContent.localPosition = forwardContent.localPosition;
        }
        else
        {
            NGUITools.SetActive(forwardContent.gameObject, false);

            // Restores the captured width while the front is hidden, so it is whole when shown
            // next time.
            forwardContent.transform.localScale = new Vector3(defaultForwardContentTransScaleX, forwardContent.transform.localScale.y, forwardContent.transform.localScale.z);

            _isShownForwardContent = false;
        }

        // animate back content
        if (!_isShownForwardContent)
        {
            if (!NGUITools.GetActive(backContent.gameObject))
                NGUITools.SetActive(backContent.gameObject, true);

            // Factor 0.5 gives zero width, 0.75 gives half and 1 gives full width.
            cachedBackContentTransformScaleX = (factor - .5f) * 2f * defaultBackContentTransScaleX;

            forwardContent.localPosition = backContent.localPosition;
        }
        else
        {
            // Keeps the back collapsed while the front shows, unless both fields point at one
            // transform, where this would also collapse the front.
            if(forwardContent != backContent)
            {
                cachedBackContentTransformScaleX = 0f;
            }
        }

        if(isFinished)
        {
            // Resets the flag and every captured width, so the next play starts on the front and
            // measures again.
            _isShownForwardContent = true;

            defaultForwardContentTransScaleX = -1f;

            mForwardContentTransScaleX = -1f;

            defaultBackContentTransScaleX = -1f;

            mBackContentTransScaleX = -1f;
        }
    }
}
